/*
 * Drives a ship engine's particle effect. Start loads the normal and boost particle sizes from the
 * player data store. SetEngineBoostState tweens the particle start size between those two sizes,
 * and SetEngineState plays or stops the emitter.
 */
using UnityEngine;

public class Engine : MonoBehaviour
{
    [SerializeField] ParticleSystem engineParticle;

    ParticleSystem.MainModule mainModule;


    [SerializeField] float startSize;
    [SerializeField] float boostSize;
    private void Start()
    {
      
        startSize = PlayerDataStore.GetStartEngineSize();
        boostSize = PlayerDataStore.GetBoostEngineSize();

    }

    public void SetEngineBoostState(bool state)
    {
        if (transform == null)
        {
            return;
        }
        // Clears tweens tied to this transform before the new size tween starts.
        TweenController.KillTweens(transform);

        if (state)
        {
            TweenController.DOFloat(startSize, boostSize, TweenDuration.Super_Short, ChangeEngineSize);
        }
        else
        {
            TweenController.DOFloat(boostSize, startSize, TweenDuration.Super_Short, ChangeEngineSize);
        }
       
    }

    void ChangeEngineSize(float size)
    {
        // MainModule is a struct wrapper, but setting startSize on this local copy still writes
        // through to the particle system.
        ParticleSystem.MainModule mainModule = engineParticle.main;
        mainModule.startSize = size;
    }

    public void SetEngineState(bool state)
    {
        if (state)
        {
            engineParticle.Play();
        }
        else
        {
            engineParticle.Stop();
        }
    }
}

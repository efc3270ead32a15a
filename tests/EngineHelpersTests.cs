/*
 * Checks two engine helpers that the game's jobs rely on: an object pool and a timed tween. The
 * pool test registers one prefab, takes an instance out, puts it back, and checks that it is
 * handed out again. The tween test runs a scaled and an unscaled move side by side through pause
 * and resume, and watches when each completion callback fires.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The pool and the tweens that every job runs on.
/// </summary>
public class EngineHelpersTests : GameTest
{
    [Fact]
    public void AReturnedObjectIsHandedOutAgain()
    {
        GameObject prefab = Host.CreatePrefab("Scrap");
        Host.Build(() =>
        {
            // The pool is built inside Host.Build and given a one-entry prefab list, so
            // PrefabTypes.Object_Scrap has a prefab to spawn before GetPos is called.
            MasterPool pool = new GameObject("MasterPool").AddComponent<MasterPool>();
            SceneKit.Set(pool, "prefabsList", SceneKit.List(new PoolPrefab { prefabType = PrefabTypes.Object_Scrap, prefab = prefab }));
        });

        GameObject first = MasterPool.GetPos(PrefabTypes.Object_Scrap, new Vector3(3, 4, 0));
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(3, 4, 0), first.transform.position);

        MasterPool.ReturnToPoolTransform(first, PrefabTypes.Object_Scrap);
        Assert.False(first.activeSelf);
        // A returned instance is handed out first, but only once: the next Get gives a different
        // object.
        Assert.Same(first, MasterPool.Get(PrefabTypes.Object_Scrap));
        Assert.NotSame(first, MasterPool.Get(PrefabTypes.Object_Scrap));
    }

    [Fact]
    public void ATweenEndsAfterItsDurationAndAnUnscaledOneRunsWhilePaused()
    {
        Transform scaled = new GameObject("Scaled").transform;
        Transform unscaled = new GameObject("Unscaled").transform;
        bool scaledDone = false, unscaledDone = false;

        TweenController.LocalMove(scaled, Vector3.one, TweenDuration.Short, false, () => scaledDone = true);
        TweenController.LocalMove(unscaled, Vector3.one, TweenDuration.Short, true, () => unscaledDone = true);
        // After 0.5 s neither move is done, so TweenDuration.Short is longer than 0.5 s.
        Run(0.5f);
        Assert.False(scaledDone);

        // With the time scale at zero, the unscaled tween has seen 1.1 s and finishes at its
        // target, while the scaled one is still held at 0.5 s.
        Time.timeScale = 0;
        Run(0.6f);
        Assert.True(unscaledDone);
        Assert.Equal(Vector3.one, unscaled.localPosition);
        Assert.False(scaledDone);

        Time.timeScale = 1;
        // Back at scale 1, the scaled tween reaches 1.1 s and calls back, which puts Short between
        // 0.5 s and 1.1 s.
        Run(0.6f);
        Assert.True(scaledDone);
    }
}

/*
 * Plays a scrap pack's short life. It appears at the player, moves to a random position on an edge
 * around the player, shrinks to nothing, then spawns scrapsCount scraps where it ended and returns
 * itself to the pool. It spins the whole time.
 */
using DG.Tweening;
using UnityEngine;

public class RewardScrapPackController : MonoBehaviour
{
    public void StartRewardPack(int scrapsCount)
    {
        Vector2 randomEdge = ObjectSystem.GetRandomEdgePos(SceneSingleton<PlayerManager>.Instance.GetPlayerTransform(), 5, 0.5f);

        transform.position = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform().position;
        ObjectSystem.ReScale(gameObject, 0.75f);

        TweenController.LocalMove(transform, randomEdge, TweenDuration.Short, true, delegate
        {
            // execute when tween is finisehd 
            TweenController.Scale(transform,0.75f,0f, TweenDuration.Super_Short, true, delegate
            {
                SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, scrapsCount, Singleton<PlayerDataStore>.Instance.GetScrapSpriteList(), true);
                MasterPool.ReturnToPoolTransform(gameObject, PrefabTypes.Object_ScrapPack, false);

            });
        });
    }

    private void Update()
    {
        // Unscaled time keeps the 50 degrees-per-second spin going even when Time.timeScale is
        // slowed or 0.
        transform.Rotate(0, 0, 50 * Time.unscaledDeltaTime);
    }


}

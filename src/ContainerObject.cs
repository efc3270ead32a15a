/*
 * Container placed by a ContainerField. On destruction it reports to its field, spawns a reward
 * pack of its own rarity at its position, and adds to the achievement count when that manager
 * exists.
 */
using UnityEngine;


public class ContainerObject : MapObject
{
    private ContainerField containerField;
    [Space]
    [Header("Container Object Data")]
    [SerializeField] private RarityTypes containerRarity;
    public void SetContainer(ContainerField cf)
    {
        containerField = cf;
        Reset();
        GetComponent<AutoRotator>().SetRandomSpeed(10);
    }

    protected override void OnDestroyAction()
    {
        containerField.ContainerDestroyed(this);
        CheckSpawnPack();
        Singleton<GameAchievementsManager>.Instance?.Add_ContainersDestroyed(1);

        base.OnDestroyAction();
    }

    private void CheckSpawnPack()
    {
        // The rarity both selects the pack and is passed along with it.
        SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(transform.position, Singleton<RewardDataStore>.Instance.GetRandomRewardPack(containerRarity), containerRarity);
    }
}

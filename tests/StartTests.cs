/*
 * Drives the game with scripted input lines and checks the scene flow. The intro reaches the main
 * menu, whose play button opens the mission picker on Survival. The example script reaches the
 * game scene with enemies, and the turret is then fired until the destruction rating rises.
 * Neither run may record an exception.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : MissionTest
{
    [Fact]
    public void TheIntroReachesTheMainMenuWhichOpensTheMissionPicker()
    {
        Boot("wait 1");
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);

        Play("wait 8");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);

        Play("button PlayMenuButton", "wait 2");
        Assert.Contains("MissionNameText: Survival", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheExampleStartsAMissionWhereEnemiesComeAndTheTurretHitsThem()
    {
        Boot(System.IO.File.ReadAllLines("example.txt"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.True(Object.FindObjectsOfType<AIUnitController>().Length > 0);
        // Map events are shuffled by the game's own unseeded random, so the first kill may come later and from
        // another side: the aim follows the nearest enemy.
        for (int i = 0; i < 30 && SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.Destruction) == 0; i++)
        {
            // The nearest enemy is picked by squared distance to Player and picked again on every
            // pass.
            Vector3 nearest = Object.FindObjectsOfType<AIUnitController>().Select(u => u.transform.position).OrderBy(p => (p - Player).sqrMagnitude).First();
            Vector3 aim = Camera.main.WorldToScreenPoint(nearest);
            // Screen coordinates are cut to whole pixels for the mouse line, then fire is held for
            // one second, up to 30 times.
            Play($"mouse {(int)aim.x} {(int)aim.y}", "hold Mouse0 1");
        }
        Assert.True(SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.Destruction) > 0);
        Assert.Empty(Host.Exceptions);
    }
}

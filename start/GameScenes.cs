using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The three scenes that ScenesManager names, registered in build order, and the boot of the player:
/// the game data is made, the first scene is loaded and typed input is taken.
/// </summary>
public static class GameScenes
{
    public static GameData Data { get; private set; }
    public static bool FullGame { get; private set; }

    /// <summary>
    /// The player boots the Steam demo build; only a test may ask for the full game.
    /// </summary>
    public static Commands Boot(string dataPath, int seed, TextWriter output, bool fullGame = false)
    {
        FullGame = fullGame;
        Host.Reset();
        Host.PersistentDataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Host.ProductName = "Space Fleet";
        Host.Version = "0.9";

        if (Data == null)
        {
            Data = GameData.Create();
            Host.RegisterScene("IntroScene", () => IntroScene.Build(Data));
            Host.RegisterScene("MainMenuScene", () => MainMenuScene.Build(Data));
            Host.RegisterScene("GameScene", () => GameScene.Build(Data));
        }

        // Seeded after the data is made, so every boot with a seed plays the same.
        Host.Seed(seed);
        SceneManager.LoadScene(0);
        Host.Step(Commands.FrameTime);
        return new Commands(output);
    }
}

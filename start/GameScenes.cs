using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The three scenes that ScenesManager names, registered in build order, and the boot of the player.
/// </summary>
public static class GameScenes
{
    public static Commands Boot(string dataPath, int seed, TextWriter output)
    {
        Host.Reset();
        Host.PersistentDataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Host.Seed(seed);
        SceneManager.LoadScene(0);
        return new Commands(output);
    }
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part of the Unity player: registers the scenes, loads the first one, then runs frames of
/// 1/60 s and passes typed input in, one command a line, until Application.Quit or the end of input.
/// Settings: --data DIR (or GAME_DATA_DIR) for Application.persistentDataPath, --seed N (or GAME_SEED).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
        int seed = int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int envSeed) ? envSeed : 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") dataDir = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }

        Commands commands = GameScenes.Boot(dataDir, seed, Console.Out);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            commands.Run(line);
        }
        return 0;
    }
}

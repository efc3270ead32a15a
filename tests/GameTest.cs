using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one static world, so each test starts it afresh with its own data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Host.Reset();
        Host.PersistentDataPath = DataPath;
        Host.Seed(1);
    }

    protected readonly StringWriter Screen = new StringWriter();
    protected Commands Input;

    /// <summary>
    /// Starts the game as the start does, from the intro, and runs typed input lines.
    /// </summary>
    protected void Boot(params string[] lines)
    {
        Input = GameScenes.Boot(DataPath, 1, Screen);
        Play(lines);
    }

    /// <summary>
    /// The full game instead of the demo build that the start plays.
    /// </summary>
    protected void BootFullGame(params string[] lines)
    {
        Input = GameScenes.Boot(DataPath, 1, Screen, true);
        Play(lines);
    }

    /// <summary>
    /// The demo build booted to its main menu, then the lines.
    /// </summary>
    protected void BootMenu(params string[] lines)
    {
        Boot("wait 5");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Play(lines);
    }

    protected void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Input.Run(line);
        }
    }

    protected string ShowScreen()
    {
        Screen.GetStringBuilder().Clear();
        Input.Show();
        return Screen.ToString();
    }

    /// <summary>
    /// A serialized or private field of the game's, read as the inspector shows it.
    /// </summary>
    protected static T Field<T>(object target, string name)
    {
        return (T)SceneKit.Get(target, name);
    }

    /// <summary>Meta points, which a run's end gives: the game's own call, as no button makes it.</summary>
    protected static void MetaPoints(int points) => Singleton<MetaEconomySystem>.Instance.ModifyMetaPoints(points);

    /// <summary>The component on the object of that name, active or not.</summary>
    protected static T Find<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>(true).First(x => x.gameObject.name == name);

    protected static void Run(float seconds)
    {
        Host.RunFor(seconds);
    }

    public virtual void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}

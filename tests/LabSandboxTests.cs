/*
 * Drives the main menu's lab sandbox and a few developer components through typed input lines, and
 * checks the scene objects and files that result. Pieces are placed on a grid of 60 px cells
 * centred on 960,540, so mouse x 900, 960 and 1020 land on cells -1, 0 and 1. Each piece then
 * reads back from Pieces() as "name x,y". The private Start helper adds a component with
 * serialized fields on its own object. AssertScreenPng checks a written capture's size against the
 * screen. Every test ends by checking that Host logged no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

public class LabSandboxTests : GameTest
{
    [Fact]
    public void TheLabSandboxBuildsDropsDeletesPlaysAndClearsPieces()
    {
        // Two gatlings and a cannon on the grid round the origin (60 px a cell), then the held piece is dropped.
        Boot("wait 8", "button TurretsButton", "button Pick_Core_Gatling", "mouse 900 540", "click 0", "mouse 960 540", "click 0",
            "button Pick_Core_Cannon", "mouse 1020 540", "click 0", "click 1");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        // Pieces() sorts ordinally and '-' sorts before '0', so "Core_Gatling -1,0" comes before
        // "Core_Gatling 0,0".
        Assert.Equal(new[] { "Core_Cannon 1,0", "Core_Gatling -1,0", "Core_Gatling 0,0" }, Pieces());
        MenuBuildingManager builder = Object.FindObjectOfType<MenuBuildingManager>();
        // Every placed piece is linked back to the scene's one MenuBuildingManager as its builder.
        Assert.All(Object.FindObjectsOfType<CoreController>(), x => Assert.Same(builder, x.GetBuilder()));

        // Delete mode hides Delete all; a click removes the piece under the cursor and frees its slot.
        Play("button DeleteButton", "button DeleteAllButton", "mouse 900 540", "click 0", "button DeleteButton");
        Assert.Equal(new[] { "Core_Cannon 1,0", "Core_Gatling 0,0" }, Pieces());
        Transform holograms = GameObject.Find("CoresHolder").transform;
        // Removing the piece at -1,0 shows that cell's hologram again, while the hologram at 0,0
        // stays hidden under the remaining gatling.
        Assert.True(holograms.Find("Hologram_-1_0").gameObject.activeSelf);
        Assert.False(holograms.Find("Hologram_0_0").gameObject.activeSelf);

        // Play locks Delete all; stop rebuilds the saved layout.
        Play("button PlayStopButton", "button DeleteAllButton");
        // Delete all pressed during play leaves both pieces in place.
        Assert.Equal(2, Pieces().Length);
        // While playing, the play/stop button shows the Stop sprite.
        Assert.Equal("Stop", GameObject.Find("PlayStopButton").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Play("button PlayStopButton");
        Assert.Equal(new[] { "Core_Cannon 1,0", "Core_Gatling 0,0" }, Pieces());

        Play("button DeleteAllButton");
        Assert.Empty(Pieces());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EveryEffectPiecePlacesComesBackAfterPlayAndStopAndIsDeleted()
    {
        // Shield, Wall, Chip and Mines in a row; then play (the pick and category buttons locked), pieces at work, and stop.
        string[] cores = { "Shield", "Wall", "Chip_Piercing", "Mines" };
        // Cell x is i - 1, so the four cores expect "-1,0" through "2,0", sorted the same way
        // Pieces() sorts them. For example, Shield becomes "Core_Shield -1,0".
        string[] placed = cores.Select((core, i) => "Core_" + core + " " + (i - 1) + ",0").OrderBy(x => x, StringComparer.Ordinal).ToArray();
        Boot("wait 8", "button EffectsButton");
        // PlaceAll is run twice, before and after the one-by-one deletion. Its final right click
        // drops the last held piece so that it is not counted as placed.
        void PlaceAll()
        {
            for (int i = 0; i < cores.Length; i++) Play("button Pick_Core_" + cores[i], "mouse " + (900 + 60 * i) + " 540", "click 0");
            Play("click 1");
            Assert.Equal(placed, Pieces());
        }
        PlaceAll();
        // The screen writer is cleared so that only the refusals from the next step are compared.
        // Carriage returns are stripped so the check holds on either line ending.
        Screen.GetStringBuilder().Clear();
        Play("button PlayStopButton", "button Pick_Core_Shield", "button TurretsButton", "wait 3");
        Assert.Equal("Can't click button: Pick_Core_Shield\nCan't click button: TurretsButton\n", Screen.ToString().Replace("\r", ""));
        Play("button PlayStopButton");
        Assert.Equal(placed, Pieces());

        // Delete mode takes them one by one, Delete all all at once.
        Play("button DeleteButton");
        // In delete mode a left click at a piece's cell removes it, so the same x positions of 900
        // + 60·i clear all four.
        for (int i = 0; i < cores.Length; i++) Play("mouse " + (900 + 60 * i) + " 540", "click 0");
        Play("button DeleteButton");
        Assert.Empty(Pieces());
        PlaceAll();
        Play("button DeleteAllButton");
        Assert.Empty(Pieces());
        // Inactive objects are included, so no hidden controller is left behind after Delete all.
        Assert.Empty(Object.FindObjectsOfType<CoreController>(true));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void F1HidesAndShowsTheMissionUI()
    {
        Boot("wait 8", "button PlayMenuButton", "wait 2", "button PlayButton", "wait 2", "key F1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        CanvasGroup canvas = GameObject.Find("GameCanvas").GetComponent<CanvasGroup>();
        // F1 in the game scene hides the mission UI by setting the GameCanvas group's alpha to 0,
        // and a second F1 brings it back to 1.
        Assert.Equal(0f, canvas.alpha);

        Play("key F1");
        Assert.Equal(1f, canvas.alpha);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KeyCWritesCapturePngToTheWorkingDirectory()
    {
        Boot("wait 1");
        Host.SetScreen(192, 108); // a small window: the capture reads every pixel twice
        Color background = Camera.main.backgroundColor;
        string directory = Environment.CurrentDirectory;
        try
        {
            // The capture is written to capture.png under the working directory, so the directory
            // is pointed at the test folder and restored in finally even if the key press throws.
            Environment.CurrentDirectory = DataPath;
            Start<TransparencyCaptureToFile>("Capture");
            Play("key C");
        }
        finally
        {
            Environment.CurrentDirectory = directory;
        }

        AssertScreenPng(Path.Combine(DataPath, "capture.png"));
        // The camera's background colour is the same after the capture as before it.
        Assert.Equal(background, Camera.main.backgroundColor);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheScreenshotKeyWritesANumberedPngAndSetsTheTimeScale()
    {
        Boot("wait 1");
        Host.SetScreen(192, 108);
        // Fields are passed as name/value pairs: the output folder, the file prefix, the time
        // scale to set, and the key that triggers the shot.
        Start<ScreenshotCapture>("Screenshot", "path", DataPath, "photoName", "shot", "timeScale", 0.5f, "screenshotKey", KeyCode.P);
        Play("key P");

        Assert.Equal(0.5f, Time.timeScale);
        string file = Assert.Single(Directory.GetFiles(DataPath, "shot*.png"));
        // The file name is the prefix followed by exactly ten digits.
        Assert.Matches(@"^shot\d{10}\.png$", Path.GetFileName(file));
        AssertScreenPng(file);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheAudioTesterPlaysTheGatlingSoundEverySecond()
    {
        Boot("wait 8");
        Start<AudioTester>("AudioTester");
        // The tester plays on one-second steps, so no gatling clip is playing at 0.9 s, and one is
        // playing by 1.1 s.
        Play("wait 0.9");
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), x => x.isPlaying && x.clip.name == "Gun_Gatling");

        Play("wait 0.2");
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), x => x.isPlaying && x.clip.name == "Gun_Gatling");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheTestingManagerSwitchesStayOff()
    {
        Boot("wait 1");
        TestingManager testing = Singleton<TestingManager>.Instance;
        // All four switches are forced on by reflection, yet each getter still reports false.
        SceneKit.Set(testing, "isTestingMissions", true, "isTestingRest", true, "isPlayerInvincible", true, "StopSpawningSwarmAI", true);

        Assert.False(testing.IsTestingMissions());
        Assert.False(testing.IsPlayerInvincible());
        Assert.False(testing.IsStopSpawningSwarmAI());
        Assert.Empty(Host.Exceptions);
    }

    private static string[] Pieces()
    {
        // Only active controllers are listed. Positions are rounded to whole cells, and the
        // ordinal sort keeps the order independent of culture.
        return Object.FindObjectsOfType<CoreController>()
            .Select(x => x.GetCurrentCore().name + " " + Mathf.RoundToInt(x.transform.position.x) + "," + Mathf.RoundToInt(x.transform.position.y))
            .OrderBy(x => x, StringComparer.Ordinal).ToArray();
    }

    // A developer component on its own object, as a scene would hold it.
    private static void Start<T>(string name, params object[] fields) where T : Component
    {
        GameObject go = SceneKit.Obj(name);
        SceneKit.Add<T>(go, fields);
        // The object is switched on only after the component and its fields are in place.
        go.SetActive(true);
    }

    // A PNG of the whole screen (the picture is blank: there is no renderer).
    private static void AssertScreenPng(string file)
    {
        byte[] png = File.ReadAllBytes(file);
        // The first four bytes must match the fixed PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Bytes 16–19 and 20–23 are read as big-endian integers, which are the PNG header's width
        // and height, and they must equal the screen size.
        Assert.Equal(UnityEngine.Screen.width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        Assert.Equal(UnityEngine.Screen.height, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
    }
}

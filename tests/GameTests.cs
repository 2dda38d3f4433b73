using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs, through the example's scene as the engine stand-in runs it.</summary>
public class GameTests
{
    /// <summary>
    /// Captures what is logged during the action; the old writer comes back in finally, so a
    /// failing assertion inside does not leave later tests writing here.
    /// </summary>
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Trim drops a trailing carriage return; only whole equal lines count.
    /// </summary>
    static int Count(string output, string line) => output.Split('\n').Count(l => l.Trim() == line);

    static GameScene Launch(bool sound = true)
    {
        // The sound setting is stored before the scene is built so the scene starts with it.
        SoundManager.SetSoundEnabled(sound);
        GameScene scene = new GameScene();
        scene.Wait(GameScene.Frame);
        return scene;
    }

    /// <summary>Starts a round; with safe set, the player's car passes through enemy cars.</summary>
    static GameScene Round(bool safe = false)
    {
        GameScene scene = Launch();
        if (safe)
            UnityEngine.Object.DestroyObject(scene.car.GetComponent<Collider>());
        scene.Tap("PlayButton");
        // 3.3 seconds spans the whole countdown, as the countdown test shows.
        scene.Wait(3.3f);
        return scene;
    }

    static int Score(GameScene scene) => int.Parse(scene.score.text.Substring("Score: ".Length));

    /// <summary>
    /// Lines hold a key and value split by a tab; Single throws when the key is missing or stored
    /// twice.
    /// </summary>
    static string Saved(string key) => File.ReadAllLines("playerprefs.txt").Single(l => l.StartsWith(key + "\t")).Substring(key.Length + 1);

    [Fact]
    public void LaunchShowsTheMenuAndFollowsTheSoundSetting()
    {
        string output = Output(() =>
        {
            GameScene scene = Launch();
            Assert.All(scene.menuUI, g => Assert.True(g.activeSelf));
            Assert.All(scene.playUI, g => Assert.False(g.activeSelf));
            Assert.False(scene.countdown.GetComponent<Renderer>().enabled);
            Assert.Equal(2, scene.soundButton.m_state);
            Assert.True(scene.controller.GetComponent<AudioSource>().isPlaying);
        });
        Assert.Contains("cacheInterstitial", output);
        Assert.Contains("authenticate", output);

        GameScene quiet = Launch(false);
        Assert.Equal(1, quiet.soundButton.m_state);
        Assert.False(quiet.controller.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PlayCountsDownWithABeepEachThenStartsTheRoundAndTheMusic()
    {
        GameScene scene = Launch();
        // Stopping the music first lets the test see that the end of the countdown starts it
        // again.
        scene.controller.GetComponent<AudioSource>().Stop();
        string output = Output(() => scene.Tap("PlayButton"));
        Assert.All(scene.playUI, g => Assert.True(g.activeSelf));
        Assert.Equal("3", scene.countdown.text);
        Assert.True(scene.countdown.GetComponent<Renderer>().enabled);

        output = Output(() => scene.Wait(1));
        Assert.Equal(1, Count(output, "AudioSource.PlayClipAtPoint: CountDown"));
        Assert.Equal("3", scene.countdown.text);
        // Output is replaced, not appended, so the count below covers only the last 2.3 seconds:
        // the second and third beeps.
        output = Output(() => scene.Wait(1.5f));
        Assert.Equal("1", scene.countdown.text);
        output += Output(() => scene.Wait(0.8f));
        Assert.Equal(2, Count(output, "AudioSource.PlayClipAtPoint: CountDown"));
        Assert.False(scene.countdown.GetComponent<Renderer>().enabled);
        Assert.Equal("BackgroundMusic", scene.controller.GetComponent<AudioSource>().clip.name);
        Assert.True(scene.controller.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheCarDrivesSpeedsUpAndTheScoreGrows()
    {
        GameScene scene = Round(true);
        float z = scene.car.transform.position.z, speed = scene.car.m_speed;
        int score = Score(scene);
        scene.Wait(2);

        // Over 2 seconds: above 40 units is over 20 a second; above 30 points is over 15 a second.
        Assert.True(scene.car.transform.position.z > z + 40);
        Assert.True(scene.car.m_speed > speed);
        Assert.True(Score(scene) > score + 30);
    }

    [Fact]
    public void MoveButtonsChangeOneLaneATapAndRepeatWhileHeld()
    {
        GameScene scene = Round(true);
        scene.Tap("MoveLeftButton");
        scene.Wait(0.5f);
        Assert.Equal(-4, scene.car.transform.position.x);

        // From -4, ending at 8 is three lane changes of 4, so the hold must repeat the move.
        scene.Hold("MoveRightButton", 0.6f);
        scene.Wait(0.5f);
        Assert.Equal(8, scene.car.transform.position.x);
    }

    [Fact]
    public void MovesStopAtTheEdgeLanesAndGoOnFromAMoveUnderWay()
    {
        GameScene scene = Round(true);
        scene.Tap("MoveRightButton");
        scene.Tap("MoveRightButton");
        // Two taps in one frame already aim at the right edge, so a tap adds to a move under way.
        Assert.Equal(8, scene.car.m_nextXPosition);
        scene.Wait(1);
        scene.Tap("MoveRightButton");
        scene.Wait(0.5f);
        Assert.Equal(8, scene.car.transform.position.x);

        scene.Hold("MoveLeftButton", 2);
        scene.Tap("MoveLeftButton");
        scene.Wait(0.5f);
        Assert.Equal(-8, scene.car.transform.position.x);
        Assert.False(scene.car.m_bMoveToNextPosition);
    }

    [Fact]
    public void APlatformLeftBehindMovesToTheFrontWithOneOfItsMaterials()
    {
        GameScene scene = Launch();
        scene.Wait(3);

        Platform first = scene.platforms[0];
        Assert.Equal(130 + 40 - 0.3f, first.transform.position.z, 3);
        Assert.Contains(first.GetComponent<Renderer>().material, first.m_materials);
    }

    [Fact]
    public void EnemyCarsArePlacedAheadAndReusedOncePassed()
    {
        GameScene scene = Round(true);
        scene.Wait(0.5f);
        GameObject[] placed = scene.enemies.Where(e => e.activeSelf).ToArray();
        Assert.NotEmpty(placed);
        Assert.All(placed, e => Assert.True(e.transform.position.z > scene.car.transform.position.z + 40));
        float[] before = scene.enemies.Select(e => e.transform.position.z).ToArray();

        scene.Wait(10);
        // Only a car moved forward again after being passed can stand ahead of its earlier
        // position.
        Assert.Contains(scene.enemies, e => e.activeSelf && e.transform.position.z > before[Array.IndexOf(scene.enemies, e)]);
    }

    [Fact]
    public void TheCarsOfOneSpawnStandInDistinctLanesAndAreMoreAtHighScores()
    {
        bool shared = false;
        // How many cars a spawn places is random, so up to ten rounds are tried until one spawn
        // shows several.
        for (int round = 0; round < 10 && !shared; round++)
        {
            GameScene scene = Launch();
            UnityEngine.Object.DestroyObject(scene.car.GetComponent<Collider>());
            scene.Tap("PlayButton");
            scene.Wait(3);
            Engine.Step(1);
            // One long frame: the score passes 600 while the whole pool is still free.
            Engine.Step(40);
            scene.Wait(0.2f);
            // Cars sharing a z position are taken as one spawn.
            var spawns = scene.enemies.Where(e => e.activeSelf).GroupBy(e => e.transform.position.z).ToList();
            Assert.All(spawns, spawn => Assert.Equal(spawn.Count(), spawn.Select(e => e.transform.position.x).Distinct().Count()));
            shared = spawns.Any(spawn => spawn.Count() > 1);
        }
        Assert.True(shared);
    }

    [Fact]
    public void TouchingAnEnemyCarEndsTheRoundAndLoadsTheLeaderboard()
    {
        GameScene scene = Round();
        GameObject enemy = scene.enemies.First(e => e.activeSelf);
        float cameraX = Camera.main.transform.position.x;
        string output = Output(() =>
        {
            // Equal centres make the two boxes overlap on every axis.
            enemy.transform.position = scene.car.transform.position;
            scene.Wait(0.1f);
        });
        Assert.True(scene.car.m_bPause);
        Assert.Contains("AudioSource.PlayClipAtPoint: Collision", output);
        Assert.Equal(2, Count(output, "Handheld.Vibrate"));
        Assert.NotEqual(cameraX, Camera.main.transform.position.x);
        Assert.False(scene.controller.GetComponent<AudioSource>().isPlaying);
        int score = Score(scene);

        // The leaderboard loads after 1.5 seconds and within 2 of the hit.
        scene.Wait(1.5f);
        Assert.Null(Application.loadedLevelName);
        scene.Wait(0.5f);
        Assert.Equal("Leaderboard", Application.loadedLevelName);
        Assert.InRange(int.Parse(Saved("CurrentScore")), score, score + 10);
        Assert.Equal("1", Saved("ShowReplay"));
    }

    [Fact]
    public void PauseStopsEverythingUntilCloseButtonOrEscape()
    {
        GameScene scene = Round(true);
        scene.Tap("PauseButton");
        float z = scene.car.transform.position.z;
        string score = scene.score.text;
        scene.Wait(1);
        Assert.True(scene.car.m_bPause);
        Assert.Equal(z, scene.car.transform.position.z);
        Assert.Equal(score, scene.score.text);
        // The camera looks along +z, so the close button lies in front of it, within reach of a
        // screen ray.
        Assert.True(GameObject.Find("CloseButton").transform.position.z > Camera.main.transform.position.z);

        scene.Tap("CloseButton");
        scene.Wait(0.2f);
        Assert.False(scene.car.m_bPause);
        Assert.Null(GameObject.Find("PauseScreen"));

        scene.Tap("PauseButton");
        scene.Escape();
        scene.Wait(0.1f);
        Assert.False(scene.car.m_bPause);
        Assert.Null(GameObject.Find("PauseScreen"));
        Assert.True(scene.car.transform.position.z > z);
    }

    [Fact]
    public void SoundButtonFlipsTheSettingTheImageAndTheMusic()
    {
        GameScene scene = Launch();
        Material material = scene.soundButton.GetComponent<Renderer>().sharedMaterial;
        scene.Tap("SoundButton");
        Assert.False(SoundManager.IsSoundEnabled());
        // The key records sound being off, so turning it off saves True.
        Assert.Equal("True", Saved("SoundDisabled"));
        Assert.Same(scene.soundButton.m_texture1, material.mainTexture);
        Assert.False(scene.controller.GetComponent<AudioSource>().isPlaying);

        scene.Tap("SoundButton");
        Assert.True(SoundManager.IsSoundEnabled());
        Assert.Same(scene.soundButton.m_texture2, material.mainTexture);
        Assert.True(scene.controller.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void HighscoreButtonLoadsTheLeaderboardWithoutReplay()
    {
        GameScene scene = Launch();
        scene.Tap("HighscoreButton");
        Assert.Equal("Leaderboard", Application.loadedLevelName);
        Assert.Equal("0", Saved("ShowReplay"));
    }

    [Fact]
    public void BeatingTheSavedHighScorePlaysTheAlertOnce()
    {
        PreviewLabs.PlayerPrefs.SetInt("TGHighScore0Score", 60);
        string output = Output(() =>
        {
            GameScene scene = Round(true);
            scene.Wait(2);
            Assert.False(scene.alert.isPlaying);
            scene.Wait(8);
        });
        PreviewLabs.PlayerPrefs.SetInt("TGHighScore0Score", 0);
        Assert.Equal(1, Count(output, "Animation.Play: NewRecordAlert"));
    }

    [Fact]
    public void ASavedPlayModeStartsARoundAtOnceAndIsCleared()
    {
        PreviewLabs.PlayerPrefs.SetBool("PlayMode", true);
        GameScene scene = null;
        string output = Output(() => scene = Launch());
        Assert.All(scene.playUI, g => Assert.True(g.activeSelf));
        // With a default of true, false can only come from a stored value, so the flag was written
        // back.
        Assert.False(PreviewLabs.PlayerPrefs.GetBool("PlayMode", true));
        Assert.DoesNotContain("authenticate", output);
    }

    [Fact]
    public void QuittingEndsTheSessionLog()
    {
        Launch();
        Assert.Contains("session log ended", Output(Engine.Quit));
    }

    [Fact]
    public void ATouchThatBeginsAndEndsOnPlayButtonStartsTheRoundOnAPhone()
    {
        GameScene scene = Launch();
        Application.platform = RuntimePlatform.Android;
        try
        {
            Vector3 screen = GameScene.ScreenPoint("PlayButton").Value;
            Vector2 point = new Vector2(screen.x, screen.y);
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = point });
            Engine.Step(GameScene.Frame);
            Input.touches.Add(new Touch { phase = TouchPhase.Ended, position = point });
            Engine.Step(GameScene.Frame);
        }
        finally
        {
            // The platform is static, so it is set back even when a step throws.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
        Assert.All(scene.playUI, g => Assert.True(g.activeSelf));
    }

    [Fact]
    public void EscapeOnAHelpScreenResumesTheMenuController()
    {
        Engine.Clear();
        GameObject menu = new GameObject("Menu") { tag = "MenuController" };
        MenuController controller = menu.AddComponent<MenuController>();
        controller.m_bPause = true;
        GameObject help = new GameObject("HelpScreen");
        help.AddComponent<HelpScreenController>();
        Engine.Step(GameScene.Frame);

        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(GameScene.Frame);
        Assert.False(controller.m_bPause);
        // A destroyed object compares false, so this checks the help screen closed itself.
        Assert.False(help);
    }
}

// Plays the engine's part for the game, as a stand-in for the Unity editor and player: builds the
// scene that the editor would hold (blank placeholders for art and sound), runs frames, turns
// commands into taps on the named buttons, and tells what the screen would show.
using System;
using System.Linq;
using UnityEngine;

public class GameScene
{
    /// <summary>
    /// One sixtieth of a second. Wait counts frames in this unit, so Wait(1) runs Math.Round(60) =
    /// 60 frames, and Wait(0.01) rounds 0.6 up to 1 frame.
    /// </summary>
    public const float Frame = 1f / 60;

    public readonly GameController controller;
    public readonly PlayerControl car;
    public readonly Platform[] platforms;
    public readonly GameObject[] enemies;
    public readonly GameObject[] menuUI, playUI;
    public readonly TextMesh score, countdown;
    public readonly ButtonState soundButton;
    public readonly Animation alert;

    public GameScene()
    {
        // Clearing first keeps objects, pending invokes, coroutines and a loaded level name from
        // an earlier scene out of this one.
        Engine.Clear();
        // The atlas name matches the one the title sprite and the record alert use below.
        new GameObject("BackWork").AddComponent<BackWork>().atlasJSONs = new[] { "GameAtlas" };

        // Make takes a world position and then a scale, so the car sits at the origin and is 2
        // wide, 1 high and 4 long. Its collider lets the engine's overlap checks reach
        // PlayerControl.OnTriggerEnter when an enemy car touches it.
        GameObject player = Solid(Make("PlayerCar", null, 0, 0, 0, 2, 1, 4));
        car = player.AddComponent<PlayerControl>();
        car.m_speed = 20;
        player.AddComponent<AudioSource>().clip = Clip("TrackChange");

        // The camera is parented to the car, and Transform's position setter moves children by the
        // same delta. With the car at z 20, the camera is at z 10.
        GameObject camera = Make("MainCamera", player.transform, 0, 5, -10, 1, 1, 1);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // All four platforms start at the same place. Paint gives each one the Renderer that
        // Platform.SetMaterial fills from the two materials.
        platforms = Enumerable.Range(0, 4).Select(i =>
        {
            Platform platform = Paint(Make("Platform" + i, null, 0, -0.6f, 0, 20, 0.2f, 40)).AddComponent<Platform>();
            platform.m_materials = new[] { new Material { name = "Asphalt" }, new Material { name = "Gravel" } };
            return platform;
        }).ToArray();
        // The eight enemy cars start 100 units behind the car on z. Each has a collider and an
        // EnemyCar, which PlayerControl.OnTriggerEnter looks for.
        enemies = Enumerable.Range(0, 8).Select(i => Solid(Make("EnemyCar" + i, null, 0, 0, -100, 2, 1, 4)).AddComponent<EnemyCar>().gameObject).ToArray();

        // UI offsets are added to the camera's world position. The camera is at (0, 5, -10), so
        // the title lands at (0, 6.5, -7) and the score at (-3.5, 7.5, -7).
        GameObject title = UI("Title", camera, 0, 1.5f);
        SpriteSheet sheet = title.AddComponent<SpriteSheet>();
        sheet.atlasFilePath = "GameAtlas";
        sheet.imageFileName = "title";
        score = UI("Score", camera, -3.5f, 2.5f).AddComponent<TextMesh>();
        countdown = UI("CountDown", camera, 0, 0.5f).AddComponent<TextMesh>();
        countdown.text = "3";
        GameObject record = UI("NewRecordAlert", camera, 0, 1);
        alert = record.AddComponent<Animation>();
        SpriteSheetAnimation blink = record.AddComponent<SpriteSheetAnimation>();
        // UI() has already called Paint, so the Renderer exists here; without it this line would
        // throw.
        blink.material = record.GetComponent<Renderer>().sharedMaterial;
        blink.atlasFilePath = "GameAtlas";
        blink.imageFileName = new[] { "alert0", "alert1", "alert2", "alert3" };
        blink.m_animationIndexRanges = new[] { new Vector3(0, 3, 10) };
        blink.enableAnimation = true;

        // The pause screen is built in world space rather than under the camera. It is then held
        // out of the scene together with its CloseButton child, so Find and ScreenPoint see
        // neither until a copy is instantiated.
        GameObject pauseScreen = Make("PauseScreen", null, 0, 5, 2.5f, 6, 4, 0.1f);
        pauseScreen.AddComponent<HelpScreenController>().m_buttonAudioClip = Clip("Click");
        // The z offset of -0.1 puts the button just nearer the camera than the screen behind it.
        Button("CloseButton", pauseScreen, 2, 1.5f, -0.1f);
        Engine.Hold(pauseScreen);

        GameObject playButton = Button("PlayButton", camera, 0, -1);
        GameObject highscoreButton = Button("HighscoreButton", camera, -2, -2);
        GameObject sound = Button("SoundButton", camera, 2, -2);
        soundButton = sound.GetComponent<ButtonState>();
        soundButton.m_isToggle = true;
        // Screen() reads menuUI[0] and playUI[0] to tell which UI shows, so the play button and
        // the pause button must stay first.
        menuUI = new[] { playButton, highscoreButton, sound, title };
        playUI = new[] { Button("PauseButton", camera, 3.5f, 2.5f), Button("MoveLeftButton", camera, -3.5f, -2.5f), Button("MoveRightButton", camera, 3.5f, -2.5f), score.gameObject };

        // PlayerControl finds the controller by this tag. The AudioSource on it is what Screen()
        // reports as music.
        GameObject control = new GameObject("GameController") { tag = "GameController" };
        control.AddComponent<AudioSource>().clip = Clip("CarOnIdle");
        controller = control.AddComponent<GameController>();
        controller.m_buttonAudioClip = Clip("Click");
        controller.m_CarOnIdleClip = Clip("CarOnIdle");
        controller.m_backgroundMusicClip = Clip("BackgroundMusic");
        controller.m_CountDownClip = Clip("CountDown");
        controller.m_CollisionClip = Clip("Collision");
        controller.m_TrackChangingClip = Clip("TrackChange");
        // The rating screens are held out of the scene like the pause screen, to serve as prefabs.
        controller.m_ratingScreenPrefab = Held("RatingScreen");
        controller.m_ratingScreenWithoutAdsPrefab = Held("RatingScreenWithoutAds");
        controller.m_pauseScreenPrefab = pauseScreen;
        controller.m_SoundButton = sound;
        controller.m_Title = title;
        controller.m_platformsLoaded = platforms.Select(p => p.gameObject).ToArray();
        controller.m_enemyCarsLoaded = enemies;
        controller.m_enemySpawnDistanceFromPlayer = 60;
        controller.m_enemySpawnDistanceFromOtherEnemy = 30;
        controller.m_playerCar = player;
        controller.m_scoreTM = score;
        controller.m_CountDownTxt = countdown;
        controller.m_GOsMenuUI = menuUI;
        controller.m_GOsPlayUI = playUI;
        controller.m_highScoreDisplay = record;
    }

    /// <summary>
    /// The position is set before the parent, and the parent setter leaves the position as it is,
    /// so x, y and z are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, float width, float height, float depth)
    {
        GameObject g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        g.transform.localScale = new Vector3(width, height, depth);
        g.transform.parent = parent;
        return g;
    }

    static GameObject Paint(GameObject g)
    {
        g.AddComponent<Renderer>().sharedMaterial = new Material { name = g.name };
        return g;
    }

    static GameObject Solid(GameObject g)
    {
        g.AddComponent<Collider>();
        return Paint(g);
    }

    /// <summary>
    /// The object stays out of the scene, so only an instantiated copy can be found or shown.
    /// </summary>
    static GameObject Held(string name)
    {
        GameObject g = new GameObject(name);
        Engine.Hold(g);
        return g;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A UI element offset from its parent, by default on the screen in front of the camera.</summary>
    static GameObject UI(string name, GameObject parent, float x, float y, float z = 3)
    {
        // Make expects world coordinates, so the offsets are added to the parent's position here.
        Vector3 p = parent.transform.position;
        return Paint(Make(name, parent.transform, p.x + x, p.y + y, p.z + z, 1.5f, 0.8f, 0.1f));
    }

    static GameObject Button(string name, GameObject parent, float x, float y, float z = 3)
    {
        GameObject g = UI(name, parent, x, y, z);
        g.AddComponent<Collider>();
        g.tag = "Button";
        ButtonState state = g.AddComponent<ButtonState>();
        // Each button gets two textures named after it, for example PlayButton1 and PlayButton2.
        state.m_texture1 = new Texture2D { name = name + "1" };
        state.m_texture2 = new Texture2D { name = name + "2" };
        return g;
    }

    /// <summary>Where the named button shows on the screen, or null when it is not shown.</summary>
    public static Vector3? ScreenPoint(string name)
    {
        // Find searches only active objects in the scene, so a deactivated button, one under an
        // inactive parent, or a held one gives null.
        GameObject button = GameObject.Find(name);
        return button ? Camera.main.WorldToScreenPoint(button.transform.position) : null;
    }

    public void Wait(float seconds)
    {
        // The loop stops early once a level load has been asked for, because that frame's Step
        // empties the scene. Wait(0.5) runs 30 frames, and Wait(0) runs none.
        for (int i = 0; i < Math.Round(seconds / Frame) && Application.loadedLevelName == null; i++)
            Engine.Step(Frame);
    }

    /// <summary>The mouse button goes down or up for one frame where the named button shows.</summary>
    void Press(string name, bool down)
    {
        // If the button has vanished during a hold, the release happens at the last mouse
        // position.
        Input.mousePosition = ScreenPoint(name) ?? Input.mousePosition;
        // Exactly one of down and up is true for this frame; Input.EndFrame at the end of Step
        // clears both.
        Input.mouseDown = down;
        Input.mouseUp = !down;
        Engine.Step(Frame);
    }

    /// <summary>
    /// A tap is a down frame followed directly by an up frame, because Wait(0) runs no frames.
    /// </summary>
    public void Tap(string name) => Hold(name, 0);

    public void Hold(string name, float seconds)
    {
        // The button is checked only before the press, so the release still happens even if the
        // button disappears during the hold.
        if (ScreenPoint(name) == null)
        {
            Console.WriteLine("no " + name + " on the screen");
            return;
        }
        Press(name, true);
        Wait(seconds);
        Press(name, false);
    }

    public void Escape()
    {
        // The key counts as pressed for this one frame only, because Step's EndFrame clears it.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(Frame);
    }

    /// <summary>One line of what the screen shows.</summary>
    public string Screen()
    {
        Vector3 p = car.transform.position;
        // The countdown counts as shown while its Renderer is enabled. The controller's own state
        // is not consulted.
        string shown = countdown.GetComponent<Renderer>().enabled ? " | countdown " + countdown.text : "";
        // This uses activeSelf, not activeInHierarchy. If neither first element is active, the
        // result is "none".
        string ui = menuUI[0].activeSelf ? "menu" : playUI[0].activeSelf ? "play" : "none";
        // x is shown with up to two decimals and z with one, so z 12.34 shows as 12.3.
        return $"{score.text}{shown} | car x {p.x:0.##} z {p.z:0.#} | speed {car.m_speed:0.##} | {(car.m_bPause ? "paused" : "running")} | {ui} UI"
            + $" | enemy cars {enemies.Count(e => e.activeSelf)} | music {(controller.GetComponent<AudioSource>().isPlaying ? "playing" : "off")}"
            + $" | sound {(SoundManager.IsSoundEnabled() ? "on" : "off")}";
    }
}

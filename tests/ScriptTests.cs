using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The sprite, button, sound and text scripts, run by the engine stand-in's frames.</summary>
public class ScriptTests
{
    /// <summary>
    /// Parallel runs are off for the assembly because these tests share the engine scene and the
    /// preference file.
    /// </summary>
    static BackWork Atlases(params string[] names)
    {
        Engine.Clear();
        BackWork work = new GameObject("BackWork").AddComponent<BackWork>();
        work.atlasJSONs = names;
        return work;
    }

    static T Sprite<T>() where T : Component, new()
    {
        // The scripts write texture offsets and scales on the shared material, so each sprite gets
        // one.
        GameObject g = new GameObject("Sprite");
        g.AddComponent<Renderer>().sharedMaterial = new Material();
        return g.AddComponent<T>();
    }

    static Vector2 Offset(Component c) => c.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");

    [Fact]
    public void BackWorkReadsFramesAndSizesAndGivesZeroForUnknownNames()
    {
        // This frame lists no rect, so its rect reads as zero while the atlas size still reads.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "NoFrame.txt"),
            "{\"frames\": [{\"filename\": \"bare\"}], \"meta\": {\"size\": {\"w\": 8, \"h\": 4}}}");
        BackWork work = Atlases("GameAtlas", "NoFrame");
        Engine.Step(0.1f);

        Assert.Equal(new Vector2(512, 512), work.GetMetaDataFor("GameAtlas"));
        Assert.Equal(new Rect(128, 128, 128, 64), work.GetRectFor("alert1", "GameAtlas"));
        Assert.Equal(Vector2.zero, work.GetMetaDataFor("Missing"));
        Assert.Equal(new Rect(0, 0, 0, 0), work.GetRectFor("title", "Missing"));
        Assert.Equal(new Rect(0, 0, 0, 0), work.GetRectFor("missing", "GameAtlas"));
        Assert.Equal(new Vector2(8, 4), work.GetMetaDataFor("NoFrame"));
        Assert.Equal(new Rect(0, 0, 0, 0), work.GetRectFor("bare", "NoFrame"));
    }

    [Fact]
    public void SpriteSheetShowsItsFrameAndTakesItsSize()
    {
        Atlases("GameAtlas");
        SpriteSheet title = Sprite<SpriteSheet>();
        title.atlasFilePath = "GameAtlas";
        title.imageFileName = "title";
        Engine.Step(0.1f);

        // A scale of 0.5 x 0.25 of the 512 atlas is a 256 x 128 frame; offset y 0.75 = 1 - 128/512
        // puts it at the top, and 256 pixels give 2.56 units.
        Assert.Equal(new Vector2(0, 0.75f), Offset(title));
        Assert.Equal(new Vector2(0.5f, 0.25f), title.GetComponent<Renderer>().sharedMaterial.GetTextureScale("_MainTex"));
        Assert.Equal(new Vector3(2.56f, 1.28f, 1), title.transform.localScale);
    }

    static SpriteSheetAnimation Alert(bool once)
    {
        Atlases("GameAtlas");
        SpriteSheetAnimation alert = Sprite<SpriteSheetAnimation>();
        alert.material = alert.GetComponent<Renderer>().sharedMaterial;
        alert.atlasFilePath = "GameAtlas";
        alert.imageFileName = new[] { "alert0", "alert1", "alert2", "alert3" };
        alert.m_animationIndexRanges = new[] { new Vector3(0, 3, 10), new Vector3(1, 3, 10) };
        alert.enableAnimation = true;
        alert.m_bAnimateOnce = once;
        Engine.Step(0.01f);
        return alert;
    }

    /// <summary>
    /// Alert frames lie in one row: alert1's rect (128, 128, 128, 64) in a 512 atlas gives x
    /// 128/512 = 0.25 and y 1 - 128/512 - 64/512 = 0.625.
    /// </summary>
    static Vector2 Frame(int i) => new Vector2(i * 0.25f, 1 - 128f / 512 - 0.125f);

    [Fact]
    public void SpriteSheetAnimationStepsThroughItsRangeAndWraps()
    {
        SpriteSheetAnimation alert = Alert(false);
        alert.SetAnimationIndex(1);
        Engine.Step(0.25f);
        Assert.Equal(Frame(3), Offset(alert));
        Engine.Step(0.1f);
        // Wraps to the range's first frame, 1, not to frame 0.
        Assert.Equal(Frame(1), Offset(alert));

        // An index past the ranges is ignored: range 1 goes on.
        alert.SetAnimationIndex(2);
        Engine.Step(0.1f);
        Assert.Equal(Frame(2), Offset(alert));

        alert.enableAnimation = false;
        alert.ChangeToImageIndex(0);
        Assert.Equal(Frame(0), Offset(alert));
    }

    [Fact]
    public void SpriteSheetAnimationPlayedOnceStopsOnTheLastFrameOfItsRange()
    {
        SpriteSheetAnimation alert = Alert(true);
        Engine.Step(0.12f);
        Assert.Equal(Frame(1), Offset(alert));
        Engine.Step(0.12f);
        Engine.Step(0.12f);
        Engine.Step(0.12f);

        Assert.False(alert.enableAnimation);
        // Played once, it stops on frame 3 with the animation switched off.
        Assert.Equal(Frame(3), Offset(alert));

        // A range that starts past frame 0 stops on its last frame too.
        alert.SetAnimationIndex(1);
        alert.enableAnimation = true;
        Engine.Step(0.12f);
        Engine.Step(0.12f);
        Engine.Step(0.12f);
        Assert.False(alert.enableAnimation);
        Assert.Equal(Frame(3), Offset(alert));
    }

    [Fact]
    public void ButtonStateShowsPressedImagesAndToggleStates()
    {
        Engine.Clear();
        Texture2D up = new Texture2D(), down = new Texture2D();
        ButtonState button = Sprite<ButtonState>();
        button.m_texture1 = up;
        button.m_texture2 = down;
        Engine.Step(0.1f);
        Material material = button.GetComponent<Renderer>().sharedMaterial;
        Assert.Same(up, material.mainTexture);

        button.TouchDown();
        Assert.True(button.m_bPressed);
        Assert.Same(down, material.mainTexture);
        button.TouchUp();
        Assert.False(button.m_bPressed);
        Assert.Same(up, material.mainTexture);
        // Without toggle, states leave the image alone; with toggle below, state 2 shows the
        // second texture and a touch does not swap it.
        button.SetState(2);
        Assert.Same(up, material.mainTexture);

        button.m_isToggle = true;
        button.TouchDown();
        Assert.Same(up, material.mainTexture);
        button.SetState(2);
        Assert.Same(down, material.mainTexture);
        button.SetState(1);
        Assert.Same(up, material.mainTexture);
    }

    [Fact]
    public void SoundToggleFlipsTheSettingAndSavesIt()
    {
        SoundManager.SetSoundEnabled(true);
        SoundManager.SetSoundEnabled(!SoundManager.IsSoundEnabled());

        Assert.False(SoundManager.IsSoundEnabled());
        Assert.Contains("SoundDisabled\tTrue", File.ReadAllLines("playerprefs.txt"));
        SoundManager.SetSoundEnabled(true);
        Assert.Contains("SoundDisabled\tFalse", File.ReadAllLines("playerprefs.txt"));
    }

    [Fact]
    public void RandomNumberReachesBothEnds()
    {
        bool low = false, high = false;
        // A thousand draws make missing either end of three values unlikely, about (2/3)^1000, and
        // a 5 shows the upper bound is inclusive.
        for (int i = 0; i < 1000; i++)
        {
            int n = TGUnityUtilities.RandomNumber(3, 5);
            Assert.InRange(n, 3, 5);
            low |= n == 3;
            high |= n == 5;
        }
        Assert.True(low && high);
    }

    [Fact]
    public void ShadowedTextShowsTheSameTextTwice()
    {
        Engine.Clear();
        GameObject g = new GameObject("Label");
        ShadowedTextMesh label = g.AddComponent<ShadowedTextMesh>();
        label.m_frontTextMesh = g.AddComponent<TextMesh>();
        label.m_shadowTextMesh = new GameObject("Shadow").AddComponent<TextMesh>();
        label.SetText("Best: 42");

        Assert.Equal("Best: 42", label.m_frontTextMesh.text);
        Assert.Equal("Best: 42", label.m_shadowTextMesh.text);
    }
}

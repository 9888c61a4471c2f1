/*
 * Drives the game through a headless host and checks what it prints and what its scene holds. Each
 * test boots it fresh with Host.Boot and feeds it text commands through Host.Do, such as "wait
 * 2.3", button names, "key Alpha4" or "call Component Method". Objects in the scene are looked up
 * by name. The constructor gives every test its own preferences and online-config paths in a
 * temporary directory and writes "ad=1" as the default online config. All console output goes into
 * one StringWriter, which Start and Type clear before each step so that each returns only what
 * that step printed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, typed into the start as a user would, then the online parameters' rules.
public class JobTests : IDisposable
{
    /// <summary>
    /// Waiting 2.3 seconds after boot gets past the logo and splash, so later commands act on the
    /// main scene. The launch test still finds the splash at 2.05 seconds and finds RocketLauncher
    /// by 2.15.
    /// </summary>
    const string Main = "wait 2.3";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own directory.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        Environment.SetEnvironmentVariable("FIREWORKS_PREFS", Path.Combine(dir, "prefs"));
        Environment.SetEnvironmentVariable("FIREWORKS_ONLINE_CONFIG", Path.Combine(dir, "online"));
        // Ads are on by default; tests that need other parameters rewrite the file with Online
        // before their next Start.
        Online("ad=1");
        // Everything written with Console.WriteLine, including WapsAd's messages, lands in output.
        Console.SetOut(output);
    }

    /// <summary>
    /// The recursive delete removes the prefs and online files along with the directory.
    /// </summary>
    public void Dispose() => Directory.Delete(dir, true);

    void Online(string config) => File.WriteAllText(Path.Combine(dir, "online"), config);

    // A new start, then the commands: what it printed.
    string Start(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        Host.Boot();
        // Taken before Type clears the buffer again, otherwise the boot text would be lost.
        string boot = output.ToString();
        return boot + Type(commands);
    }

    string Type(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
            Host.Do(command);
        return output.ToString();
    }

    /// <summary>
    /// Assumes the object exists; tests check for absence with GameObject.Find directly.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Counts only direct children of RocketLauncher whose name matches exactly, such as
    /// "FX_rocket(Clone)".
    /// </summary>
    static int Count(string name) => GameObject.Find("RocketLauncher").transform.children.Count(t => t.gameObject.name == name);

    // Turned about y, in -180 to 180.
    static float Turned(Transform t) => (t.eulerAngles.y + 180) % 360 - 180;

    /// <summary>
    /// Reads the "_TintColor" entry from the renderer material's colors lookup.
    /// </summary>
    static Color Tint(Component c) => c.GetComponent<Renderer>().material.colors["_TintColor"];

    [Fact]
    public void LaunchShowsLogoThenSplashThenKeepsUmSDKInMain()
    {
        Start("wait 2.05");
        GameObject umsdk = GameObject.Find("UmSDK");
        Assert.Null(GameObject.Find("logo"));
        Assert.NotNull(GameObject.Find("splash"));
        Type("wait 0.1");
        Assert.Null(GameObject.Find("LoginPanel"));
        Assert.NotNull(GameObject.Find("RocketLauncher"));
        // Same checks that the UmSDK object survives into the main scene rather than being
        // recreated.
        Assert.Same(umsdk, GameObject.Find("UmSDK"));
    }

    [Fact]
    public void OnlineConfigIsCheckedAndLoadsAnInterstitial()
    {
        string printed = Start("wait 1.3");
        Assert.Contains("ad config 1  ad : True", printed);
        Assert.Contains("GoogleMobileAd: interstitial loaded", printed);
    }

    [Fact]
    public void OnlineParametersDecideAds()
    {
        // The table shows ads on only with ad=1 and no "360" entry naming 1.3.3, the logged
        // version. For example, "xiaomi,1.3.3|360,1.3.2" gives true, while ad=0 or a missing ad
        // gives false.
        foreach ((string config, bool ad) in new[]
        {
            ("ad=1\nversion=360,1.3.3", false),
            ("ad=1\nversion=360,1.3.2", true),
            ("ad=1\nversion=xiaomi,1.3.2|360,1.3.3", false),
            ("ad=1\nversion=xiaomi,1.3.3|360,1.3.2", true),
            ("ad=1\nversion=xiaomi,1.3.3", true),
            ("ad=1", true),
            ("version=360,1.3.2", false),
            ("ad=0\nversion=360,1.3.2", false),
        })
        {
            Online(config);
            Start("wait 1.3");
            // The config text is the failure message, so a failing case names itself.
            Assert.True(ad == UmSDK.AD, config);
        }
    }

    [Fact]
    public void BannerAtEveryStartInterstitialFromTheSecond()
    {
        // Both starts share this test's prefs file, so the second boot is a repeat start and adds
        // the interstitial.
        string first = Start(Main), second = Start(Main);
        Assert.Contains("BANNER banner at LowerCenter", first);
        Assert.DoesNotContain("interstitial shown", first);
        Assert.Contains("BANNER banner at LowerCenter", second);
        Assert.Contains("interstitial shown", second);
    }

    [Fact]
    public void FireButtonsLaunchTheirExplosionsAndPlaceOneNewFirework()
    {
        // Buttons 11 and 12 launch explosions 6 and 1 again. Both lists are sorted with the same
        // ordinal order, so launch order doesn't matter but duplicates still count.
        Start(new[] { Main }.Concat(Enumerable.Range(1, 12).Select(i => i.ToString())).Append("wait 1.3").ToArray());
        string[] exploded = GameObject.Find("RocketLauncher").transform.children.Select(t => t.gameObject.name)
            .Where(n => n.StartsWith("FX_fireWork_")).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 6, 1 }.Select(i => "FX_fireWork_" + i + "(Clone)").OrderBy(n => n, StringComparer.Ordinal), exploded);
        // After buttons 13 and 14 only FX_newFirework_2 remains, standing at (0, -8, 160).
        Type("13", "14");
        Assert.Null(GameObject.Find("FX_newFirework_1(Clone)"));
        Assert.Equal("(0.0, -8.0, 160.0)", GameObject.Find("FX_newFirework_2(Clone)").transform.position.ToString());
    }

    [Fact]
    public void RocketFliesWithItsOwnPartsThenExplodesInItsColour()
    {
        // At 0.5 seconds the rocket is still flying; the explosion appears during the next second.
        Start(Main, "3", "wait 0.5");
        Rocket rocket = GameObject.Find("RocketLauncher").GetComponentInChildren<Rocket>();
        float drag = rocket.GetComponent<Rigidbody>().drag;
        Assert.Contains(Tint(rocket), rocket.colors);
        Assert.Same(rocket.transform, rocket.smokeTrail.parent);
        Assert.Same(rocket.transform, rocket.glow.transform.parent);
        Assert.Null(GameObject.Find("FX_fireWork_3(Clone)"));
        Type("wait 1");
        Explosion explosion = Find<Explosion>("FX_fireWork_3(Clone)");
        Assert.Same(GameObject.Find("RocketLauncher").transform, explosion.transform.parent);
        Assert.Equal(Tint(rocket), Tint(explosion));
        // After exploding, the rocket slows with more drag, its glow is destroyed, and its smoke
        // trail is detached.
        Assert.True(rocket.GetComponent<Rigidbody>().drag > drag);
        Assert.False(rocket.glow);
        Assert.Null(rocket.smokeTrail.parent);
    }

    [Fact]
    public void TestKeysLaunchTheirNumber()
    {
        // Alpha4 launches firework 5 tinted with colour index 4, and it launches exactly one
        // rocket.
        Start(Main, "key Alpha4", "wait 1.3");
        Explosion explosion = Find<Explosion>("FX_fireWork_5(Clone)");
        Assert.Equal(explosion.explosionColors[4], Tint(explosion));
        Assert.Equal(1, Count("FX_rocket(Clone)"));
    }

    [Fact]
    public void AutoModeLaunchesAndTurnsTheButtonsAwayUntilHandMode()
    {
        Start(Main, "mode", "wait 2");
        BottomBtn mode = Find<BottomBtn>("mode");
        Assert.Equal("hand icon", mode.btn_mode_image.sprite.name);
        // Two seconds of auto mode launch between 4 and 15 rockets, and both button groups turn a
        // quarter turn in opposite directions.
        Assert.InRange(Count("FX_rocket(Clone)"), 4, 15);
        Assert.InRange(Turned(mode.rt_scrollRect), 89.5f, 90);
        Assert.InRange(Turned(mode.rt_rightButton), -90, -89.5f);
        Type("mode", "wait 2");
        // Counted after 2 seconds of hand mode; an unchanged count one second later means no new
        // launches.
        int rockets = Count("FX_rocket(Clone)");
        Type("wait 1");
        Assert.Equal(rockets, Count("FX_rocket(Clone)"));
        Assert.Equal("auto icon", mode.btn_mode_image.sprite.name);
        Assert.InRange(Turned(mode.rt_scrollRect), 0, 0.5f);
        Assert.InRange(Turned(mode.rt_rightButton), -0.5f, 0.5f);
    }

    [Fact]
    public void BackgroundChoiceIsKeptButClosingIsNot()
    {
        // The background choice persists through prefs into the next Start, but the closed panel
        // is shown again.
        Start(Main, "bg4", "close btn");
        Assert.Null(GameObject.Find("background panel"));
        Start(Main);
        BackgroundPanel panel = Find<BackgroundPanel>("background panel");
        Assert.Equal("background 4", panel.bgImage.sprite.name);
        // Exactly the fourth of the six toggles shows the selected texture.
        Assert.Equal(new[] { false, false, false, true, false, false }, panel.toggleImages.Select(i => i.sprite == panel.toggleTexS));
        Type("close btn", "background");
        Assert.NotNull(GameObject.Find("background panel"));
    }

    [Fact]
    public void MusicCyclesThroughTheTracksAndMute()
    {
        Start(Main);
        RightBtn right = Find<RightBtn>("side buttons");
        // Starting from track 1, each press advances: 2, 3, mute, then back to 1, and audio plays
        // except when muted.
        foreach (string label in new[] { "bgm 2", "bgm 3", "mute", "bgm 1" })
        {
            Type("music");
            Assert.Equal(label, right.sound_text.text);
            Assert.Equal(label != "mute", right.audio_source.isPlaying);
        }
        Assert.Equal("bgm 1", right.audio_source.clip.name);
    }

    [Fact]
    public void SnowShowsAndDriftsInStepsWithinItsSpeed()
    {
        // After 0.25 seconds the snow is visible and still at the origin; after another second it
        // has moved, but no further than 2 on any axis.
        Start(Main, "snow", "wait 0.25");
        Transform snow = Find<RightBtn>("side buttons").snowRoot;
        Assert.True(snow.gameObject.activeSelf);
        Assert.Equal(new Vector3(), snow.position);
        Type("wait 1");
        Vector3 drift = snow.position;
        Assert.NotEqual(new Vector3(), drift);
        Assert.All(new[] { drift.x, drift.y, drift.z }, d => Assert.InRange(d, -2, 2));
        Type("snow");
        Assert.False(snow.gameObject.activeSelf);
    }

    [Fact]
    public void RateOpensTheStore()
    {
        Assert.Contains("OpenURL market://details?id=com.selvilin.fireworks", Start(Main, "rate"));
    }

    [Fact]
    public void FeedbackAsksForTheFeedbackScreen()
    {
        Assert.Contains("WapsAd: feedback screen shown", Start(Main, "feedback"));
    }

    [Fact]
    public void AdButtonShowsAnInterstitialAndHidesTheBannerOrIsHiddenWithAdsOff()
    {
        Start(Main);
        string printed = Type("ad");
        Assert.Contains("GoogleMobileAd: banner hidden", printed);
        // XOR: exactly one of the two ad providers shows the ad.
        Assert.True(printed.Contains("GoogleMobileAd: interstitial loaded and shown") ^ printed.Contains("WapsAd: ad shown"));
        Online("ad=0");
        Start(Main);
        // With ad=0 the ad button isn't in the scene at all.
        Assert.Null(GameObject.Find("ad"));
    }

    [Fact]
    public void RecordingBlinksThenSharesAndPlayerShowsTheProfile()
    {
        Start(Main, "screenshot");
        Image rec = Find<RightBtn>("side buttons").recSprite;
        Assert.True(rec.enabled);
        // The record indicator blinks off within half a second of starting.
        Type("wait 0.5");
        Assert.False(rec.enabled);
        // A second press stops recording, leaves the indicator off and opens sharing with the
        // fixed share text.
        string stopped = Type("screenshot", "wait 1");
        Assert.False(rec.enabled);
        Assert.Contains("ShareREC: share screen, text #猴年绚丽烟花# 视频来自 放烟花Fireworks - SelviLinGame", stopped);
        Assert.Contains("I am BACK", stopped);
        string player = Type("player");
        Assert.Contains("ShareREC: profile screen", player);
        Assert.Contains("I am BACK", player);
    }

    [Fact]
    public void SettingsReplaceTheColoursAndSmoke()
    {
        // Runs the two settings methods by name, then checks every explosion, the rocket, the
        // smoke and the glow took the new values.
        Start(Main, "call UpdateSettingsV2 ChangeColors", "call UpdateSettingsV2 SmokeSettings");
        UpdateSettingsV2 settings = Find<UpdateSettingsV2>("UpdateSettingsV2");
        Assert.All(settings.fireWorks, e => Assert.Equal(settings.colors, e.explosionColors));
        Assert.Equal(settings.colors, settings.rocket.colors);
        Assert.Equal(settings.smokeSetting.randomVelocity, settings.smokeEffects[0].rndVelocity);
        Assert.Equal(settings.glowGrow, settings.glowEffects[0].GetComponent<ParticleAnimator>().sizeGrow);
    }

    [Fact]
    public void RecorderDemoIsTheClassicOne()
    {
        Start(Main);
        Assert.NotNull(GameObject.FindObjectOfType<RECClassicTest>());
        Assert.Null(GameObject.FindObjectOfType<RECBarTest>());
    }

    [Fact]
    public void VersionIsLogged()
    {
        // Split into lines, so the output must hold a line that is exactly "1.3.3".
        Assert.Contains("1.3.3", Start("wait 0.1").Split(Environment.NewLine));
    }
}

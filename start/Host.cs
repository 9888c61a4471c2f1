// The start: plays Unity's part on the stand-in engine in stubs/. It builds scenes "logo" and "main" in code, as
// the scripts expect them (art and sound are placeholders named for what they are), starts "logo" and runs the
// commands typed on standard input, one a line, until the input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static readonly Color[] colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1) };
    static readonly Color[] settingColors = { new Color(1, 1, 1), new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(1, 0.5f, 0.5f), new Color(0.5f, 1, 0.5f), new Color(0.5f, 0.5f, 1) };

    static void Main()
    {
        Boot();
        // Runs until Console.ReadLine returns null at the end of input; each line is trimmed, so
        // stray spaces around a button name still match.
        for (string line; (line = Console.ReadLine()) != null;)
            Do(line.Trim());
    }

    public static void Boot()
    {
        // Reset empties whatever an earlier Boot left and hands Build to the engine;
        // Engine.LoadLevel then builds and wakes "logo" at once, without waiting for a frame, so
        // the scene printed next is already complete.
        Engine.Reset(Build);
        Engine.LoadLevel("logo");
        Do("scene");
    }

    // wait SECONDS | key KEYCODE | call OBJECT METHOD | scene | the name of a button to tap
    public static void Do(string line)
    {
        // At most three parts: for "call" the method name takes the rest of the line, and the
        // object name cannot hold a space.
        string[] words = line.Split(' ', 3);
        // The frames to run are the seconds over the fixed frame time, rounded: "wait 0.5" gives
        // 0.5 / (1/60) = 30 frames, and anything under half a frame gives none.
        if (words[0] == "wait")
            for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime); i > 0; i--)
                Engine.Frame();
        else if (words[0] == "key")
        {
            // The key counts as pressed for this one frame only, since Frame clears the keys at
            // its end; the word must match a KeyCode member such as Alpha1.
            Engine.keys.Add(Enum.Parse<KeyCode>(words[1]));
            Engine.Frame();
        }
        else if (words[0] == "call" && GameObject.Find(words[1]) is GameObject target)
            foreach (Component c in target.components)
                c.GetType().GetMethod(words[2])?.Invoke(c, null);
        else if (line == "scene")
            foreach (GameObject root in Engine.Roots())
                Print(root, "");
        else if (line != "")
        {
            // A call line whose object is not found also ends up here, so "call nobody X" is
            // reported as an unknown command. Only enabled buttons on active objects count, since
            // Scene skips inactive objects and prefabs; if names repeat, the first one found wins.
            Button button = Engine.Scene().Components<Button>().FirstOrDefault(b => b.enabled && b.gameObject.name == line);
            if (!button)
            {
                Console.WriteLine("no such button or command: " + line);
                return;
            }
            // The listeners run first and then one frame, so Starts and Invokes that fall due take
            // effect before the next command.
            button.onClick.Invoke();
            Engine.Frame();
        }
    }

    static void Print(GameObject go, string indent)
    {
        // Inactive objects still print, marked hidden, because the walk follows transform.children
        // rather than Scene, which would drop them.
        Console.WriteLine(indent + go.name + (go.activeSelf ? "" : " (hidden)") + string.Concat(go.components.Select(Describe)));
        foreach (Transform child in go.transform.children)
            Print(child.gameObject, indent + "    ");
    }

    /// <summary>
    /// Transform comes first, so a RectTransform reads as a Transform; position and rotation show
    /// only when they are not zero or identity. Types without a case, Button among them, print by
    /// class name.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Transform t => (t.position.Equals(new Vector3()) ? "" : " at " + t.position) + (t.rotation.Equals(Quaternion.Euler(new Vector3())) ? "" : " turned " + t.eulerAngles),
        Image i => " | image " + i.sprite?.name + (i.enabled ? "" : " (off)"),
        Text t => " | text " + t.text,
        AudioSource a => " | audio " + a.clip?.name + (a.isPlaying ? " playing" : " stopped"),
        Renderer r => " | renderer" + string.Concat(r.material.colors.Select(p => " " + p.Key + " " + p.Value)),
        Rigidbody r => " | rigidbody drag " + r.drag.ToString("F2", CultureInfo.InvariantCulture),
        ParticleEmitter e => " | emitter " + (e.emit ? "on" : "off") + " rndVelocity " + e.rndVelocity,
        ParticleAnimator a => " | animator sizeGrow " + a.sizeGrow,
        _ => " | " + c.GetType().Name,
    };

    /// <summary>
    /// The object gets a RectTransform in place of a Transform when one is listed, and T is added
    /// last. While Build runs the engine is building, so nothing added here is woken until
    /// LoadLevel finishes.
    /// </summary>
    static T Add<T>(string name, Component parent = null, params Type[] types) where T : Component
    {
        GameObject go = new GameObject(name, types);
        go.transform.parent = parent ? parent.transform : null;
        return go.AddComponent<T>();
    }

    static T Prefab<T>(string name, string path = null) where T : Component
    {
        T c = Add<T>(name);
        // Prefabs are left out of Roots and Scene, so they are never printed, updated or woken;
        // only copies made by Instantiate enter the scene.
        c.gameObject.prefab = true;
        // With a path the prefab can be had through Resources.Load; without one, as for the new
        // fireworks, it is reachable only through the field it is stored in.
        if (path != null)
            Resources.prefabs[path] = c.gameObject;
        return c;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    static void Build(string scene)
    {
        Console.WriteLine("loading scene " + scene);
        // Any name other than "logo" builds the main scene.
        if (scene == "logo")
        {
            Add<UmSDK>("UmSDK");
            LoginPanel login = Add<LoginPanel>("LoginPanel");
            login.logoRoot = Add<Image>("logo", login).transform;
            login.logoRoot.GetComponent<Image>().sprite = Art("logo");
            login.splashRoot = Add<Image>("splash", login).transform;
            login.splashRoot.GetComponent<Image>().sprite = Art("splash");
            // The splash starts hidden.
            login.splashRoot.gameObject.SetActive(false);
            Add<TestAri>("TestAri");
            return;
        }

        RocketLauncher launcher = Add<RocketLauncher>("RocketLauncher");
        launcher.transform.position = new Vector3(0, -20, 160);
        launcher.randomxz = 3;
        launcher.speed = 20;
        launcher.speedRandom = 5;

        Rocket rocket = Prefab<Rocket>("FX_rocket", "FX_rocket");
        // Each prefab gets its own copy of the palette, so changing one array leaves the others as
        // they were.
        rocket.colors = (Color[])colors.Clone();
        rocket.timeMin = 0.8f;
        rocket.timeMax = 1.2f;
        rocket.force = 10;
        rocket.smokeTrail = Add<ParticleEmitter>("smokeTrail", rocket).transform;
        rocket.glow = Add<ParticleEmitter>("glow", rocket);
        rocket.glow.gameObject.AddComponent<ParticleAnimator>();
        rocket.gameObject.AddComponent<Rigidbody>();
        rocket.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "rocket launch" };
        rocket.gameObject.AddComponent<Renderer>();
        rocket.gameObject.AddComponent<ParticleEmitter>();

        // Ten explosion prefabs, FX_fireWork_1 to FX_fireWork_10, each loadable by the path
        // Explosions/FX_fireWork_N.
        Explosion[] explosions = Enumerable.Range(1, 10).Select(i => Prefab<Explosion>("FX_fireWork_" + i, "Explosions/FX_fireWork_" + i)).ToArray();
        foreach (Explosion explosion in explosions)
        {
            explosion.explosionColors = (Color[])colors.Clone();
            explosion.gameObject.AddComponent<Renderer>();
        }

        PlayPanel play = Add<PlayPanel>("fire buttons", null, typeof(RectTransform));
        // The cast holds only because RectTransform was passed to Add above.
        play.rt = (RectTransform)play.transform;
        // Seventeen buttons named "1" to "17", tapped by typing the number.
        for (int i = 1; i <= 17; i++)
            Add<Button>(i.ToString(), play);
        play.newFireworks = Enumerable.Range(1, 5).Select(i => Prefab<ParticleEmitter>("FX_newFirework_" + i).gameObject).ToArray();

        RightBtn right = Add<RightBtn>("side buttons", null, typeof(RectTransform));
        // Typing one of these names taps it; names with a space, such as "close btn" further down,
        // work too, since the whole line is taken as the name.
        foreach (string name in new[] { "screenshot", "feedback", "ad", "music", "background", "snow", "rate", "player" })
            Add<Button>(name, right);
        right.bgm = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "bgm " + i }).ToArray();
        right.audio_source = right.gameObject.AddComponent<AudioSource>();
        right.sound_text = Add<Text>("sound label", right);
        right.recSprite = Add<Image>("rec", right);
        right.recSprite.sprite = Art("rec dot");
        right.recSprite.enabled = false;

        BottomBtn mode = Add<BottomBtn>("mode");
        mode.btn_mode = mode.gameObject.AddComponent<Button>();
        mode.btn_mode_image = mode.gameObject.AddComponent<Image>();
        mode.sprite_hand = Art("hand icon");
        mode.sprite_auto = Art("auto icon");
        mode.rt_scrollRect = play.rt;
        mode.rt_rightButton = (RectTransform)right.transform;

        Image background = Add<Image>("background");
        BackgroundPanel panel = Add<BackgroundPanel>("background panel");
        panel.panel_root = panel.gameObject;
        panel.bgImage = background;
        panel.toggleImages = Enumerable.Range(1, 6).Select(i => Add<Image>("bg" + i, panel)).ToArray();
        foreach (Image toggle in panel.toggleImages)
            toggle.gameObject.AddComponent<Button>();
        Add<Button>("close btn", panel);
        panel.bgTextures = Enumerable.Range(1, 6).Select(i => Art("background " + i)).ToArray();
        panel.toggleTexS = Art("toggle selected");
        panel.toggleTexUS = Art("toggle unselected");
        right.bgPanelRoot = panel.transform;

        Randomvelocity snow = Add<Randomvelocity>("snow");
        snow.speed = 2;
        // Snow starts inactive; while the scene is being built it is not woken, and a later
        // SetActive(true) wakes it once the scene is live.
        snow.gameObject.SetActive(false);
        right.snowRoot = snow.transform;

        UpdateSettingsV2 settings = Add<UpdateSettingsV2>("UpdateSettingsV2");
        // settingColors is handed over as is, not copied.
        settings.colors = settingColors;
        settings.fireWorks = explosions;
        settings.rocket = rocket;
        // The smoke emitter lives on the smokeTrail child, not on the rocket itself.
        settings.smokeEffects = new[] { rocket.smokeTrail.GetComponent<ParticleEmitter>() };
        settings.glowEffects = new[] { rocket.glow.gameObject };
        // The scene holds smokeSetting only where the serializer made it.
        settings.smokeSetting?.randomVelocity = new Vector3(0.5f, 1, 0.5f);
        settings.glowGrow = 0.3f;

        Add<ShareRECTest>("ShareRECTest");
    }
}

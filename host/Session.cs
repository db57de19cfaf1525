using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using POA.POANative;

/// <summary>
/// One run of the game: starts the scene, takes the typed commands one a line and prints what is
/// on the screen after each. The console start and the tests both go through here.
/// </summary>
public static class Session
{
    const float FRAME = 1f / 60f;

    public static bool Quit { get; private set; }

    /// <summary>
    /// Starts the game with its player prefs kept in prefsPath; returns the first screen. A seed
    /// makes the engine's Random repeat itself, for tests.
    /// </summary>
    public static string Start(string prefsPath, int? seed = null)
    {
        Quit = false;
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Scene.Load(prefsPath);
        Engine.Frame();
        return Screen();
    }

    /// <summary>Runs one typed command and returns the screen after it.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string error = Do(words);
        if (Application.QuitRequested || Quit)
        {
            Stop();
            return "The game has quit.\n";
        }
        return (error != null ? error + "\n" : "") + Screen();
    }

    static string Do(string[] words)
    {
        switch (words[0])
        {
            case "click":
                string name = string.Join(" ", words.Skip(1));
                // A native dialog is modal; a button whose image is hidden can't be tapped.
                Button button = Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Button>()).FirstOrDefault(Shown);
                if (DialogManager.Open != null || button == null)
                {
                    return "No button named " + name + " can be tapped now.";
                }
                button.onClick.Invoke();
                Engine.Frame();
                return null;
            case "touch":
                if (DialogManager.Open != null)
                {
                    return "A dialog is open: answer it first.";
                }
                goto case "move";
            case "move":
                Vector2 at = new Vector2(Number(words, 1), Number(words, 2));
                Input.SetTouch(words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved, at);
                Engine.Frame();
                return null;
            case "hold":
                Input.SetTouch(TouchPhase.Stationary, Input.touchCount > 0 ? Input.GetTouch(0).position : Vector2.zero);
                Engine.Frame();
                return null;
            case "release":
                Input.SetTouch(TouchPhase.Ended, Input.touchCount > 0 ? Input.GetTouch(0).position : Vector2.zero);
                Engine.Frame();
                return null;
            case "key":
                if (words.Length < 2 || words[1] != "escape")
                {
                    return "Only 'key escape' is known.";
                }
                // The exit script raises its dialog on the frame after the key.
                Input.PressKey(KeyCode.Escape);
                Engine.Frame();
                Engine.Frame();
                return null;
            case "wait":
                Engine.Run(Number(words, 1));
                return null;
            case "dialog":
                if (DialogManager.Open == null)
                {
                    return "No dialog is open.";
                }
                DialogManager.Answer((int)Number(words, 1));
                Engine.Frame();
                return null;
            case "background":
                Engine.SendToAll("OnApplicationPause", true);
                return null;
            case "foreground":
                Engine.SendToAll("OnApplicationPause", false);
                Engine.Frame();
                return null;
            case "quit":
                Stop();
                return null;
            case "screen":
                return null;
            default:
                return "Commands: click <name>, touch <x> <y>, move <x> <y>, hold, release, key escape, "
                    + "wait <seconds>, dialog <index>, background, foreground, screen, quit.";
        }
    }

    /// <summary>What the engine does when the app closes: OnApplicationQuit, then the prefs are saved.</summary>
    static void Stop()
    {
        if (!Quit)
        {
            Quit = true;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
    }

    static float Number(string[] words, int index)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    /// <summary>A button shows when it is enabled and its image is drawn.</summary>
    static bool Shown(Button button)
    {
        Image image = button != null ? button.GetComponent<Image>() : null;
        return button != null && button.enabled && button.interactable && (image == null || image.enabled && image.color.a > 0.05f);
    }

    /// <summary>The coins that the magnet is pulling (their bodies turn dynamic for it).</summary>
    static string Pulled()
    {
        int coins = Engine.AllObjects.Count(o => o.activeInHierarchy && o.GetComponent<Collectible>() != null && !o.GetComponent<Rigidbody2D>().isKinematic);
        return coins > 0 ? "  pulling " + coins + " coins" : "";
    }

    /// <summary>A block's object by name, with the kind of each power-up in it.</summary>
    static string Named(GameObject obj)
    {
        IEnumerable<string> kinds = obj.GetComponentsInChildren<Powerup>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.currPowerupType.ToString());
        return kinds.Any() ? obj.name + " " + string.Join("+", kinds) : obj.name;
    }

    /// <summary>
    /// Tom's flight: the fuel bar's colour, his tilt and drift, the low-fuel warning (its sound,
    /// the flames' low-fuel particles, the background blinking red), a crash's debris, confetti.
    /// </summary>
    static string Flight(GameManager game, FuelManager fuel)
    {
        // By hue alone: the game UI fades the bar's alpha in and out.
        Color32 bar = fuel.powerBlock.GetComponent<Image>().color;
        Func<Color32, bool> isBar = c => c.r == bar.r && c.g == bar.g && c.b == bar.b;
        string colour = isBar(GameParameters.COLOR_GREEN) ? "green" : isBar(GameParameters.COLOR_YELLOW) ? "yellow" : isBar(GameParameters.COLOR_RED) ? "red" : "?";
        MajorTomController tom = game.tomController;
        float tilt = tom.transform.localEulerAngles.z;
        List<string> flight = new List<string> { string.Format(CultureInfo.InvariantCulture, "flight: fuel bar {0}, tilt {1:0}", colour, tilt > 180 ? tilt - 360 : tilt) };
        if (game.currGameState == GameManager.GameStates.Game && tom.tomBody.velocity.magnitude > 1)
        {
            flight.Add("drifting");
        }
        List<string> warning = new List<string>();
        if (fuel.GetComponent<AudioSource>().isPlaying)
        {
            warning.Add("alarm");
        }
        if (tom.GetComponentsInChildren<Flame>().Any(f => f.gameObject.activeInHierarchy && f.lowFuelSystem.isPlaying))
        {
            warning.Add("flames");
        }
        Color[] background = game.background.GetComponent<MeshFilter>().mesh.colors;
        if (background.Length > 0 && background[0] == new Color32(124, 18, 48, 102))
        {
            warning.Add("red background");
        }
        if (warning.Count > 0)
        {
            flight.Add("low fuel: " + string.Join(" ", warning));
        }
        TomPartsController parts = UnityEngine.Object.FindObjectOfType<TomPartsController>();
        if (parts.explosionParts.activeSelf)
        {
            flight.Add("exploded");
        }
        if (parts.burnParts.activeSelf)
        {
            flight.Add("burnt");
        }
        GameObject confetti = GameObject.Find("Confetti_ParticleSystem");
        if (confetti != null && confetti.GetComponent<ParticleSystem>().isPlaying)
        {
            flight.Add("confetti");
        }
        return string.Join(", ", flight) + "\n";
    }

    /// <summary>The game state, the visible texts, the enabled buttons, an open dialog and the log.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        GameManager game = GameManager.instance;
        FuelManager fuel = FuelManager.instance;
        Transform tom = game.tomController.transform;
        screen.AppendFormat(CultureInfo.InvariantCulture,
            "-- {0:0.00}s  state {1}  timeScale {2:0.##}  level {3}  colour {4}  speed {5:0.#}  fuel {6:0}%  Tom ({7:0}, {8:0}) scale {9:0.##} powerup {10}{11}\n",
            Time.time, game.currGameState, Time.timeScale, CubeManager.instance.currPlayerLevel, CubeManager.instance.currColorLevel,
            game.gameSpeed, 100f * fuel.powerBlock.sizeDelta.x / fuel.powerBlockLength, tom.position.x, tom.position.y,
            tom.localScale.x, game.tomController.currPowerup, Pulled());
        screen.Append(Flight(game, fuel));
        List<string> blocks = new List<string>();
        foreach (CubeHolder block in Engine.AllObjects.Select(o => o.GetComponent<CubeHolder>()).Where(b => b != null && b.gameObject.activeInHierarchy))
        {
            blocks.Add(string.Format(CultureInfo.InvariantCulture, "y {0:0} level {1} cube {2} [{3}]", block.transform.position.y,
                block.cubeLevel, block.cubeID, string.Join(", ", block.cubeObjList.Where(o => o.activeInHierarchy).Select(Named))));
        }
        if (blocks.Count > 0)
        {
            screen.Append("blocks: ").Append(string.Join(" | ", blocks)).Append('\n');
        }
        // What has left its block: flying obstacles on their way, hit asteroids shrinking away.
        List<string> loose = game.spaceGarbageCollector.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy)
            .Select(t => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0}, {2:0}) scale {3:0.##}", t.name, t.position.x, t.position.y, t.localScale.x)).ToList();
        if (loose.Count > 0)
        {
            screen.Append("loose: ").Append(string.Join(" | ", loose)).Append('\n');
        }
        List<string> texts = new List<string>();
        List<string> buttons = new List<string>();
        foreach (GameObject obj in Engine.AllObjects.Where(o => o.activeInHierarchy))
        {
            Text text = obj.GetComponent<Text>();
            if (text != null && text.enabled && text.color.a > 0.05f && !string.IsNullOrEmpty(text.text))
            {
                // A text's scale shows only while it is off 1, e.g. while a counter shakes.
                float scale = obj.transform.localScale.x;
                texts.Add(obj.name + ": \"" + text.text.Replace("\n", " ") + "\""
                    + (Mathf.Abs(scale - 1f) > 0.0005f ? string.Format(CultureInfo.InvariantCulture, " scale {0:0.###}", scale) : ""));
            }
            if (Shown(obj.GetComponent<Button>()))
            {
                buttons.Add(obj.name);
            }
        }
        // The pause's 3-2-1 is a sprite, not a text: its digit is the sprite's name.
        SpriteRenderer countdown = game.PauseUIHolder.transform.FindChild("Pause_Countdown").GetComponent<SpriteRenderer>();
        if (countdown.gameObject.activeInHierarchy)
        {
            texts.Add("Pause_Countdown: \"" + countdown.sprite.name + "\"");
        }
        screen.Append("texts: ").Append(string.Join(" | ", texts)).Append('\n');
        screen.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        if (DialogManager.Open != null)
        {
            DialogManager.OpenDialog open = DialogManager.Open;
            screen.Append("dialog: ").Append(open.Title).Append(": ").Append(open.Message)
                .Append(string.Concat(open.Buttons.Select((b, i) => " [" + i + " " + b + "]"))).Append('\n');
        }
        foreach (string log in Debug.Logs)
        {
            screen.Append("log: ").Append(log).Append('\n');
        }
        Debug.Logs.Clear();
        return screen.ToString();
    }
}

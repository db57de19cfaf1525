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
                Button button = Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null || !button.enabled || !button.interactable)
                {
                    return "No enabled button named " + name + ".";
                }
                button.onClick.Invoke();
                Engine.Frame();
                return null;
            case "touch":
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
                Input.PressKey(KeyCode.Escape);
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

    /// <summary>The game state, the visible texts, the enabled buttons, an open dialog and the log.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        GameManager game = GameManager.instance;
        FuelManager fuel = FuelManager.instance;
        Transform tom = game.tomController.transform;
        screen.AppendFormat(CultureInfo.InvariantCulture,
            "-- {0:0.00}s  state {1}  timeScale {2:0.##}  level {3}  colour {4}  speed {5:0.#}  fuel {6:0}%  Tom ({7:0}, {8:0})\n",
            Time.time, game.currGameState, Time.timeScale, CubeManager.instance.currPlayerLevel, CubeManager.instance.currColorLevel,
            game.gameSpeed, 100f * fuel.powerBlock.sizeDelta.x / fuel.powerBlockLength, tom.position.x, tom.position.y);
        List<string> blocks = new List<string>();
        foreach (CubeHolder block in Engine.AllObjects.Select(o => o.GetComponent<CubeHolder>()).Where(b => b != null && b.gameObject.activeInHierarchy))
        {
            blocks.Add(string.Format(CultureInfo.InvariantCulture, "y {0:0} level {1} cube {2} [{3}]", block.transform.position.y,
                block.cubeLevel, block.cubeID, string.Join(", ", block.cubeObjList.Where(o => o.activeInHierarchy).Select(o => o.name))));
        }
        if (blocks.Count > 0)
        {
            screen.Append("blocks: ").Append(string.Join(" | ", blocks)).Append('\n');
        }
        List<string> texts = new List<string>();
        List<string> buttons = new List<string>();
        foreach (GameObject obj in Engine.AllObjects.Where(o => o.activeInHierarchy))
        {
            Text text = obj.GetComponent<Text>();
            if (text != null && text.enabled && text.color.a > 0.05f && !string.IsNullOrEmpty(text.text))
            {
                texts.Add(obj.name + ": \"" + text.text.Replace("\n", " ") + "\"");
            }
            // A button shows when it is enabled and its image is drawn.
            Button button = obj.GetComponent<Button>();
            Image image = obj.GetComponent<Image>();
            if (button != null && button.enabled && button.interactable && (image == null || image.enabled && image.color.a > 0.05f))
            {
                buttons.Add(obj.name);
            }
        }
        screen.Append("texts: ").Append(string.Join(" | ", texts)).Append('\n');
        screen.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        if (DialogManager.Open != null)
        {
            screen.Append("dialog: ").Append(DialogManager.Open).Append('\n');
        }
        foreach (string log in Debug.Logs)
        {
            screen.Append("log: ").Append(log).Append('\n');
        }
        Debug.Logs.Clear();
        return screen.ToString();
    }
}

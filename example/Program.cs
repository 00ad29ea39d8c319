// The start: a console host that does the engine's part of starting the game. It builds scene 0,
// then takes typed taps, one a line, until quit or the end of the input. PlayerPrefs live in
// prefs.txt in the working folder, as they would on a phone.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string PrefsFile = "prefs.txt";

    public static void Main()
    {
        // Load clears what is in memory first, and when prefs.txt does not exist the game starts
        // with no saved prefs.
        PlayerPrefs.Load(PrefsFile);
        // The builders must be registered before LoadScene, which calls Scenes[index] directly;
        // each one saves prefs before building, so every scene load writes the file.
        Engine.Scenes[0] = () => Loaded(0, Scenes.MainMenu);
        Engine.Scenes[1] = () => Loaded(1, Scenes.Race);
        Engine.LoadScene(0);
        // This first frame runs the new scene's Start methods before any command is read.
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Splitting into at most two parts keeps spaces in the name: "click Main Camera" gives
            // the command click and the name Main Camera.
            string[] words = line.Trim().Split(' ', 2);
            string name = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    Button button = OnScreen<Button>(name);
                    if (button)
                        button.onClick.Invoke();
                    Frame();
                    break;
                case "toggle":
                    Toggle toggle = OnScreen<Toggle>(name);
                    if (toggle)
                        toggle.isOn = !toggle.isOn;
                    Frame();
                    break;
                case "press":
                case "release":
                    RCC_UIController pedal = OnScreen<RCC_UIController>(name);
                    // A press also needs the pedal's Button found on screen, while a release needs
                    // only the pedal, so a held pedal can always be let go. Unlike click and
                    // toggle, no frame follows: the held state is read only when a later wait runs
                    // frames.
                    if (pedal && (words[0] == "release" || OnScreen<Button>(name)))
                        pedal.pressing = words[0] == "press";
                    break;
                case "wait":
                    // Invariant culture reads "1.5" the same on every locale; Run rounds to whole
                    // 0.02-second frames, so wait 1.5 runs 75 frames.
                    Engine.Run(float.Parse(name, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: click NAME, toggle NAME, press NAME, release NAME, wait SECONDS, show, quit");
                    break;
            }
        }
        // Whether the loop ended by quit or by the end of input, prefs are written once more here.
        PlayerPrefs.Save(PrefsFile);
    }

    static void Loaded(int index, Action build)
    {
        PlayerPrefs.Save(PrefsFile);
        Console.WriteLine("scene " + index + " loaded");
        build();
    }

    // A tap is followed by a frame; when that frame loads a scene, by the new scene's first one.
    static void Frame()
    {
        while (Engine.Step())
        {
        }
    }

    static T OnScreen<T>(string name) where T : Behaviour
    {
        // Only objects active in the hierarchy with an enabled T count; when several share the
        // name, the first one made wins.
        T found = Engine.Objects.Where(go => go.name == name && go.activeInHierarchy)
            .Select(go => go.GetComponent<T>()).FirstOrDefault(c => c && c.enabled);
        if (!found)
            Console.WriteLine(name + " is not on screen");
        return found;
    }

    static void Show()
    {
        // Names every active object with a Button or Toggle, even when that component is disabled,
        // so a listed name may still fail to click.
        Console.WriteLine("buttons: " + string.Join(", ", Engine.Objects.Where(go => go.activeInHierarchy && (go.GetComponent<Button>() || go.GetComponent<Toggle>())).Select(go => go.name)));
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            Toggle toggle = go.GetComponent<Toggle>();
            Image image = go.GetComponent<Image>();
            CarsProperty car = go.GetComponent<CarsProperty>();
            if (text && text.enabled)
                Console.WriteLine(go.name + ": " + text.text);
            if (toggle)
                Console.WriteLine(go.name + ": " + (toggle.isOn ? "on" : "off"));
            if (image && image.enabled)
                Console.WriteLine(go.name + ": [" + image.sprite.name + "]");
            // Lap and rank are printed one higher than the stored values, so a stored lap of 0
            // shows as lap 1.
            if (car)
                Console.WriteLine("car " + go.name + ": at " + go.transform.position + ", speed " + go.GetComponent<RCC_CarControllerV3>().speed.ToString("0.0")
                    + ", waypoint " + car.currentWaypoint + ", lap " + (car.currentLap + 1) + ", rank " + (car.currentrank + 1));
        }
    }
}

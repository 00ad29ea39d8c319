using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as its host does, with the host's own scene builders, and taps through it.
static class Game
{
    public static MainMenuManager Menu()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Engine.Scenes[0] = Scenes.MainMenu;
        Engine.Scenes[1] = Scenes.Race;
        Engine.LoadScene(0);
        Engine.Step();
        return MainMenuManager.MMInstance;
    }

    // A first launch, one pref stored, a later launch, then Level1: the race before its countdown.
    public static GameManager Race(string key = "Lap", int value = 0)
    {
        Menu();
        PlayerPrefs.SetInt(key, value);
        Engine.LoadScene(0);
        Engine.Step();
        Click("Play");
        Click("Level1");
        return GameManager.GMInstance;
    }

    // The race once its countdown is over.
    public static GameManager Started(string key = "Lap", int value = 0)
    {
        GameManager game = Race(key, value);
        Engine.Run(6f);
        return game;
    }

    public static void Click(string name)
    {
        Find(name).GetComponent<Button>().onClick.Invoke();
        while (Engine.Step())
        {
        }
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.First(go => go.name == name && go.activeInHierarchy);
    }

    public static bool Shown(string name)
    {
        return Engine.Objects.Any(go => go.name == name && go.activeInHierarchy);
    }

    // Beside waypoint i of the first level, off its centre so that the nearest one is looked up.
    public static Vector3 Beside(int i)
    {
        return LevelManager.LMinstance.LevelDetail[0].LevelPath.transform.GetChild(i).position + new Vector3(3, 0, 0);
    }

    // Carries the car there, as the physics would, and runs a frame.
    public static void Put(GameObject car, Vector3 position)
    {
        car.transform.position = position;
        Engine.Step();
    }
}

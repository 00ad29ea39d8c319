// The host's part of the engine's scene files, which are not written: the builders of scene 0
// (the main menu) and scene 1 (the race), wiring each object as the scripts' fields say.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Scenes
{
    /// <summary>
    /// The menu's level buttons with their locks and the race's LevelDetail array are both sized by
    /// this count, so the two scenes agree on 13 levels.
    /// </summary>
    public const int Levels = 13;

    public static void MainMenu()
    {
        // Objects are made in the order written here, and Show and OnScreen search them in that
        // order.
        var menu = Obj("MainMenuManager").AddComponent<MainMenuManager>();
        menu.MoneyText = Txt("Money", null);
        menu.MainMenu = Obj("MainMenu");
        Btn("Play", menu.MainMenu, () => menu.MainMenuButton(1));
        Btn("Garage", menu.MainMenu, () => menu.MainMenuButton(2));
        Btn("Cars", menu.MainMenu, () => menu.MainMenuButton(3));
        Btn("Settings", menu.MainMenu, () => menu.MainMenuButton(4));

        menu.SettingMenu = Obj("SettingMenu");
        // The Toggle is kept in menu.Music, and every change of its state calls
        // SettingMenuButton(2) without passing the new value.
        menu.Music = Tgl("Music", menu.SettingMenu, () => menu.SettingMenuButton(2));
        menu.SFX = Tgl("SFX", menu.SettingMenu, () => menu.SettingMenuButton(3));
        Btn("Close", menu.SettingMenu, () => menu.SettingMenuButton(1));
        menu.MusicAS = Obj("MusicSource").AddComponent<AudioSource>();
        menu.SFXAS = Obj("SfxSource").AddComponent<AudioSource>();

        menu.CarMenu = Obj("CarMenu");
        // The four prices set how many menu cars are made below: MenuCar1 to MenuCar4, priced 0,
        // 1500, 3000 and 5000.
        menu.carPrice = new[] { 0, 1500, 3000, 5000 };
        menu.MenuCars = new GameObject[menu.carPrice.Length];
        for (int i = 0; i < menu.MenuCars.Length; i++)
            menu.MenuCars[i] = Txt("MenuCar" + (i + 1), menu.CarMenu, "Car " + (i + 1)).gameObject;
        // PrefabCars is given the same array as MenuCars, so both fields hold the same four label
        // objects.
        menu.PrefabCars = menu.MenuCars;
        menu.CarPrice = Txt("Price", menu.CarMenu);
        menu.CarLockImage = Img("CarLock", menu.CarMenu, "Lock").gameObject;
        Btn("Next", menu.CarMenu, () => menu.CarsMenu(1));
        Btn("Prev", menu.CarMenu, () => menu.CarsMenu(2));
        Btn("Back", menu.CarMenu, () => menu.CarsMenu(3));
        menu.PurchaseButton = Btn("Buy", menu.CarMenu, () => menu.CarsMenu(4)).gameObject;
        Btn("Select", menu.CarMenu, () => menu.CarsMenu(5));

        GameObject garage = menu.GarageMenu = Obj("GarageMenu");
        // The garage starts hidden; its back button has two listeners that run in the order added,
        // hiding the garage and then showing the main menu.
        garage.SetActive(false);
        Button garageBack = Btn("GarageBack", garage, () => garage.SetActive(false));
        garageBack.onClick.AddListener(() => menu.MainMenu.SetActive(true));

        menu.LevelMenu = Obj("LevelMenu");
        menu.LevelLock = new GameObject[Levels];
        for (int i = 0; i < Levels; i++)
        {
            // The copy gives each click handler its own level; capturing i itself would hand every
            // button the loop's final value, 13.
            int level = i;
            Button button = Btn("Level" + (i + 1), menu.LevelMenu, () => menu.LevelButton(level));
            // Each lock is a child of its button, so LevelLock[0] sits on Level1 and hiding a lock
            // leaves the button active.
            menu.LevelLock[i] = Img("Lock" + (i + 1), button.gameObject, "Lock").gameObject;
        }
        Btn("LevelBack", menu.LevelMenu, menu.LevelBackButton);

        menu.LoadingMenu = Txt("Loading", null, "Loading...").gameObject;
        GameObject error = menu.ErrorDialog = Obj("ErrorDialog");
        menu.ErrorMessage = Txt("ErrorMessage", error);
        Btn("OK", error, () => menu.OkBtn(error));
        menu.TouchPadObject = Img("TouchPad", null, "TouchPad").gameObject;
    }

    public static void Race()
    {
        // The builder runs before any Awake, so every field wired below is already set when
        // RCC_MobileButtons and GameManager wake.
        var mobile = Obj("MobileButtons").AddComponent<RCC_MobileButtons>();
        mobile.Gas = Pedal("Gas", mobile.gameObject);
        mobile.Brake = Pedal("Brake", mobile.gameObject);
        mobile.Left = Pedal("Left", mobile.gameObject);
        mobile.Right = Pedal("Right", mobile.gameObject);

        var game = Obj("GameManager").AddComponent<GameManager>();
        GameObject ui = game.gameObject;
        // Three AI cars plus the player make four, the number of start points each track gets and
        // of Place labels below.
        game.MaxAICar = 3;
        // GameManager and RCC_MobileButtons hold the same four pedal components.
        game.Gas = mobile.Gas;
        game.Brake = mobile.Brake;
        game.Left = mobile.Left;
        game.Right = mobile.Right;
        game.PauseMenu = Obj("PauseMenu", ui);
        Btn("Resume", game.PauseMenu, () => game.PauseMenuControlling(2));
        Btn("Restart", game.PauseMenu, () => game.PauseMenuControlling(3));
        Btn("Menu", game.PauseMenu, () => game.PauseMenuControlling(4));
        game.pauseButton = Btn("Pause", ui, () => game.PauseMenuControlling(1)).gameObject;
        game.ControlMenu = Obj("ControlMenu", ui);
        Btn("Tilt", game.ControlMenu, () => game.ControlMenuControlling(2));
        Btn("Wheel", game.ControlMenu, () => game.ControlMenuControlling(3));
        Btn("Buttons", game.ControlMenu, () => game.ControlMenuControlling(4));
        game.controlButton = Btn("Controls", ui, () => game.ControlMenuControlling(1)).gameObject;
        game.LoadingScreen = Txt("Loading", ui, "Loading...").gameObject;
        game.GameOverMenu = Obj("GameOverMenu", ui);
        Btn("PlayAgain", game.GameOverMenu, () => game.GameOverButton(1));
        Btn("MainMenu", game.GameOverMenu, () => game.GameOverButton(2));
        game.NameText = new Text[4];
        for (int i = 0; i < game.NameText.Length; i++)
            game.NameText[i] = Txt("Place" + (i + 1), game.GameOverMenu);
        Image wrongWay = Img("WrongWay", ui, "WrongWay");
        // The indicator starts disabled, so Show leaves it out until the image is enabled.
        wrongWay.enabled = false;
        game.WrongWayIndicator = wrongWay.gameObject;
        // The three lights start with the Off sprite; countDownSymbol holds sprites named 3, 2 and
        // 1 in that order.
        game.countDownImage = new[] { Img("Light1", ui, "Off"), Img("Light2", ui, "Off"), Img("Light3", ui, "Off") };
        game.countDownSymbol = new[] { new Sprite { name = "3" }, new Sprite { name = "2" }, new Sprite { name = "1" } };
        game.WaterSplash = Img("WaterSplash", null, "Splash").gameObject;
        game.WaterSplash.AddComponent<AutoDestroy>();
        // Taken out of the scene after AutoDestroy is added, the splash is not in Objects and gets
        // no Awake or Update.
        Engine.MakePrefab(game.WaterSplash);
        game.RankHeader = Obj("RankHeader", ui);
        game.RankText = Txt("Rank", game.RankHeader);
        game.SkyBox = new[] { new Material { name = "Day" }, new Material { name = "Dusk" } };
        game.BG = Obj("Music", ui).AddComponent<AudioSource>();
        game.SFX = Obj("Sfx", ui).AddComponent<AudioSource>();

        var levels = Obj("LevelManager").AddComponent<LevelManager>();
        levels.LevelDetail = new LevelProperty[Levels];
        // Each of the 13 tracks gets its own copy of the same loop, start points and boxes, every
        // one built inactive.
        for (int i = 0; i < Levels; i++)
            levels.LevelDetail[i] = Track("Track" + (i + 1));

        var cars = Obj("CarManager").AddComponent<CarManager>();
        cars.CarPropertys = new CarProperty[4];
        cars.AICarProperty = new CarProperty[4];
        string[] names = { "Blaze", "Storm", "Viper", "Comet" };
        for (int i = 0; i < 4; i++)
        {
            cars.CarPropertys[i] = Car("Car" + (i + 1), i + 1, 20f, false);
            // Player cars all get top speed 20; the AI cars get 14, 15, 16 and 17, so each AI car
            // is slower than any player car.
            cars.AICarProperty[i] = Car(names[i], i + 1, 14f + i, true);
        }

        Obj("RankManager").AddComponent<RankManager>();
        GameObject camera = Obj("Main Camera");
        // The MainCamera tag is set here; SmoothFollow is added with no target, so it leaves the
        // camera where it is until something assigns one.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<SmoothFollow>();
    }

    // One loop, driven counter-clockwise: up x = 0, left along z = 93, down x = -63, right along
    // z = -33. The cars start near z = 0 facing +z; the finish line lies just behind them.
    static readonly float[,] Waypoints =
    {
        { 0, 10 }, { 0, 25 }, { 0, 40 }, { 0, 55 }, { 0, 70 }, { -2, 89 },
        { -15, 93 }, { -30, 93 }, { -45, 93 }, { -59, 89 },
        { -63, 75 }, { -63, 60 }, { -63, 45 }, { -63, 30 }, { -63, 15 }, { -63, 0 }, { -63, -15 }, { -59, -29 },
        { -45, -33 }, { -30, -33 }, { -15, -33 }, { -2, -29 }, { 0, -12 },
    };

    static LevelProperty Track(string name)
    {
        GameObject level = Obj(name);
        // The level starts inactive, so none of its colliders take part in trigger checks until it
        // is activated.
        level.SetActive(false);
        GameObject path = Obj("Waypoints", level);
        // The container's children are the path in creation order: Waypoint0 to Waypoint22, one
        // for each of the 23 rows of Waypoints.
        path.AddComponent<RCC_AIWaypointsContainer>();
        for (int i = 0; i < Waypoints.GetLength(0); i++)
            Obj("Waypoint" + i, path).transform.localPosition = new Vector3(Waypoints[i, 0], 0, Waypoints[i, 1]);
        var starts = new GameObject[4];
        for (int i = 0; i < starts.Length; i++)
        {
            starts[i] = Obj("Start" + i, level);
            // Start0 is at (-2, 0, 8), Start1 at (2, 0, 8), Start2 at (-2, 0, 0) and Start3 at (2,
            // 0, 0): two rows of two, with the front row at z = 8.
            starts[i].transform.localPosition = new Vector3(i % 2 == 0 ? -2 : 2, 0, i < 2 ? 8 : 0);
        }
        // Centred half a unit down with height 1, the ground's top is at y = 0, and its 200-unit
        // sides span x -130 to 70 and z -70 to 130, under the whole loop.
        Box("Ground", level, new Vector3(-30, -0.5f, 30), new Vector3(200, 1, 200), "Untagged", false);
        // The finish trigger spans x -15 to 15 and z -5.5 to -4.5, so a car crosses it going from
        // the last waypoint (0, -12) toward the first (0, 10).
        Box("Finish", level, new Vector3(0, 2, -5), new Vector3(30, 4, 1), "Finish", true);
        // The ride box's top is at y = 0.02 and, with the water trigger above it, covers x -73 to
        // -53 and z 25 to 35, across the x = -63 leg.
        Box("Ride", level, new Vector3(-63, -0.24f, 30), new Vector3(20, 0.52f, 10), "Ride", false);
        Box("WaterVolume", level, new Vector3(-63, 1.5f, 30), new Vector3(20, 3, 10), "Water Volume", true);
        // The respawn trigger spans x 15 to 25 and z 20 to 60, to the right of the first straight
        // at x = 0, so a car that keeps to the loop does not reach it.
        Box("Respawn", level, new Vector3(20, 2, 40), new Vector3(10, 4, 40), "Untagged", true).gameObject.AddComponent<RespawnScript>();
        // LevelPath and WrongWayPath are the same Waypoints object.
        return new LevelProperty { Level = level, CarInstaPoint = starts, LevelPath = path, WrongWayPath = path };
    }

    static CarProperty Car(string name, int number, float topSpeed, bool ai)
    {
        GameObject car = Obj(name);
        // Only player cars carry the Player tag; AI cars stay Untagged.
        car.tag = ai ? "Untagged" : "Player";
        BoxCollider body = car.AddComponent<BoxCollider>();
        // The body box is 2 wide, 1.5 high and 4 long, raised by half its height so its bottom
        // sits at the car's origin.
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        var controller = car.AddComponent<RCC_CarControllerV3>();
        controller.maxspeed = topSpeed;
        controller.FrontLeftWheelCollider = Wheel("FrontLeftWheel", car, -0.8f, 1.3f);
        controller.FrontRightWheelCollider = Wheel("FrontRightWheel", car, 0.8f, 1.3f);
        controller.RearLeftWheelCollider = Wheel("RearLeftWheel", car, -0.8f, -1.3f);
        controller.RearRightWheelCollider = Wheel("RearRightWheel", car, 0.8f, -1.3f);
        var property = car.AddComponent<CarsProperty>();
        property.FrontLeftWheelWater = Img("FrontLeftSpray", car, "Spray").gameObject;
        property.FrontRightWheelWater = Img("FrontRightSpray", car, "Spray").gameObject;
        property.RearLeftWheelWater = Img("RearLeftSpray", car, "Spray").gameObject;
        property.RearRightWheelWater = Img("RearRightSpray", car, "Spray").gameObject;
        property.Name = Txt("NameLabel", car);
        property.RankDisp = Txt("RankLabel", car);
        property.Lap = Txt("LapLabel", car);
        property.MaxLap = Txt("MaxLapLabel", car);
        // Only AI cars get the AI driver, and its waypointsContainer is left unset here.
        if (ai)
            car.AddComponent<RCC_AICarController>();
        // Every car is taken out of the scene, so none of these cars is in Objects or gets Update.
        Engine.MakePrefab(car);
        return new CarProperty { Car = car, CarName = name, CarNumber = number };
    }

    static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static Text Txt(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, GameObject parent, string sprite)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        // Each image gets a new sprite named after the third argument, which Show prints in
        // brackets.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static Button Btn(string name, GameObject parent, Action click)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static Toggle Tgl(string name, GameObject parent, Action change)
    {
        Toggle toggle = Obj(name, parent).AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(change);
        return toggle;
    }

    static RCC_UIController Pedal(string name, GameObject parent)
    {
        GameObject go = Img(name, parent, name).gameObject;
        // The Button lets Program's press command find the pedal on screen; the RCC_UIController
        // holds the pressed state.
        go.AddComponent<Button>();
        return go.AddComponent<RCC_UIController>();
    }

    static WheelCollider Wheel(string name, GameObject car, float x, float z)
    {
        WheelCollider wheel = Obj(name, car).AddComponent<WheelCollider>();
        // The wheel's centre is set one radius above the car's origin, so its lowest point is
        // level with the bottom of the body box.
        wheel.transform.localPosition = new Vector3(x, wheel.radius, z);
        return wheel;
    }

    static BoxCollider Box(string name, GameObject parent, Vector3 position, Vector3 size, string tag, bool trigger)
    {
        GameObject go = Obj(name, parent);
        go.tag = tag;
        go.transform.localPosition = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        // Only pairs with at least one trigger box raise OnTriggerEnter, so the solid ground and
        // car bodies raise none between them.
        box.isTrigger = trigger;
        return box;
    }
}

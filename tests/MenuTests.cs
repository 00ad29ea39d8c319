/*
 * Drives the main menu through the Game helpers. Each test starts from cleared PlayerPrefs, clicks
 * buttons by object name, and checks which menus are shown, what the text fields read and what was
 * written to PlayerPrefs. Each click keeps stepping frames until Engine.Step returns false, so an
 * assertion sees the menu after it has settled. Reloading scene 0 gives a new menu manager that
 * reads back the stored prefs.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstLaunchSetsTheStartingStoreAndALaterLaunchReadsIt()
    {
        // On a first launch the menu writes its defaults: 2000 money, only car 0 owned, Unlock set
        // to 1, and music and sound on.
        MainMenuManager menu = Game.Menu();
        Assert.Equal("2000", menu.MoneyText.text);
        Assert.Equal(new[] { 1, 0, 0, 0 }, PlayerPrefsX.GetIntArray("purchasedCar"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock"));
        Assert.True(menu.Music.isOn && menu.SFX.isOn && !menu.MusicAS.mute);

        // Writing prefs and then reloading scene 0 with one frame stepped shows that the menu
        // reads them at start. The manager is fetched again because the reload made a new one.
        PlayerPrefs.SetInt("Money", 750);
        PlayerPrefs.SetInt("music", 0);
        Engine.LoadScene(0);
        Engine.Step();
        menu = MainMenuManager.MMInstance;
        Assert.Equal("750", menu.MoneyText.text);
        Assert.True(!menu.Music.isOn && menu.MusicAS.mute);
    }

    [Fact]
    public void MainMenuButtonsOpenTheirMenus()
    {
        Game.Menu();
        Game.Click("Play");
        Assert.True(Game.Shown("LevelMenu") && !Game.Shown("MainMenu") && !Game.Shown("TouchPad"));
        Game.Click("LevelBack");
        Game.Click("Garage");
        Assert.True(Game.Shown("GarageMenu") && !Game.Shown("MainMenu"));
        Game.Click("GarageBack");
        Game.Click("Cars");
        Assert.True(Game.Shown("CarMenu") && !Game.Shown("MainMenu"));
        Game.Click("Back");
        Game.Click("Settings");
        Assert.True(Game.Shown("SettingMenu"));
    }

    [Fact]
    public void SettingTogglesMuteAtOnceAndAreStoredOnClose()
    {
        MainMenuManager menu = Game.Menu();
        Game.Click("Settings");
        // Setting isOn runs the toggle's onValueChanged actions, so the mute changes at once. The
        // stored "music" value stays 1 until Close writes both settings.
        menu.Music.isOn = false;
        menu.SFX.isOn = false;
        Assert.True(menu.MusicAS.mute && menu.SFXAS.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Game.Click("Close");
        Assert.False(Game.Shown("SettingMenu"));
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal(0, PlayerPrefs.GetInt("sfx"));
    }

    [Fact]
    public void CarBrowsingWrapsRoundAndShowsPriceAndLock()
    {
        MainMenuManager menu = Game.Menu();
        Game.Click("Cars");
        // Prev from car 0 wraps to car 3, the last of the four cars in purchasedCar, which is
        // shown as MenuCar4. Next from there wraps back to car 0, which is owned and priced $0.
        Game.Click("Prev");
        Assert.Equal(3, menu.currentcar);
        Assert.Equal("$5000", menu.CarPrice.text);
        Assert.True(Game.Shown("CarLock") && Game.Shown("Buy") && Game.Shown("MenuCar4") && !Game.Shown("MenuCar1"));
        Game.Click("Next");
        Assert.Equal(0, menu.currentcar);
        Assert.Equal("$0", menu.CarPrice.text);
        Assert.False(Game.Shown("CarLock") || Game.Shown("Buy"));
    }

    [Fact]
    public void BuyingTakesThePriceAndIsStoredOrSaysTheMoneyIsShort()
    {
        MainMenuManager menu = Game.Menu();
        Game.Click("Cars");
        // Buying car 1 takes 2000 down to 500, so its price is 1500. Car 2 then costs more than
        // the 500 left, so the error is shown and the money is unchanged.
        Game.Click("Next");
        Game.Click("Buy");
        Assert.Equal("500", menu.MoneyText.text);
        Assert.False(Game.Shown("CarLock"));
        Assert.Equal(new[] { 1, 1, 0, 0 }, PlayerPrefsX.GetIntArray("purchasedCar"));

        Game.Click("Next");
        Game.Click("Buy");
        Assert.True(Game.Shown("ErrorDialog") && Game.Shown("CarLock"));
        // The assertion compares the exact error text the menu writes.
        Assert.Equal("没有足够的钱..!!", menu.ErrorMessage.text);
        Assert.Equal("500", menu.MoneyText.text);
    }

    [Fact]
    public void BackAndSelectRefuseALockedCarAndLeaveWithAnOwnedOne()
    {
        Game.Menu();
        Game.Click("Cars");
        // Car 1 is not owned, so Back shows the error and stays in the car menu. Select is refused
        // the same way. Going back to owned car 0 lets both Back and Select leave.
        Game.Click("Next");
        Game.Click("Back");
        Assert.True(Game.Shown("ErrorDialog") && Game.Shown("CarMenu"));
        Game.Click("OK");
        Game.Click("Select");
        Assert.True(Game.Shown("ErrorDialog") && !Game.Shown("LevelMenu"));
        Game.Click("OK");
        Game.Click("Prev");
        Game.Click("Back");
        Assert.True(Game.Shown("MainMenu") && !Game.Shown("CarMenu"));
        Game.Click("Cars");
        Game.Click("Select");
        Assert.True(Game.Shown("LevelMenu") && !Game.Shown("CarMenu"));
    }

    [Fact]
    public void AnUnlockedLevelStoresTheChoiceAndLoadsTheRaceALockedOneIsRefused()
    {
        Game.Menu();
        Game.Click("Play");
        // With Unlock at 1 only Level1 is open. Level2 shows the error and the loaded level stays
        // 0. Level1 stores 0 as the chosen level and the money, and then loads scene 1.
        Game.Click("Level2");
        Assert.True(Game.Shown("ErrorDialog"));
        Assert.Equal(0, Application.loadedLevel);
        Game.Click("OK");
        Game.Click("Level1");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameManager.GMInstance);
        Assert.Equal(0, PlayerPrefs.GetInt("Level"));
        Assert.Equal(2000, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void LevelBackShowsTheMainMenuAndASeeThroughTouchPadAndOkClosesTheError()
    {
        MainMenuManager menu = Game.Menu();
        Game.Click("Play");
        Game.Click("Level3");
        Game.Click("OK");
        Assert.False(Game.Shown("ErrorDialog"));
        Game.Click("LevelBack");
        Assert.True(Game.Shown("MainMenu") && Game.Shown("TouchPad") && !Game.Shown("LevelMenu"));
        // After LevelBack the touch pad is shown again, but its image has alpha 0, so it cannot be
        // seen.
        Assert.Equal(0f, menu.TouchPadObject.GetComponent<UnityEngine.UI.Image>().color.a);
    }
}

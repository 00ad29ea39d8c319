/*
 * Play-mode tests for a four-car race scene, driven through the Game and Engine helpers. Each test
 * starts a race with Game.Race or Game.Started, sometimes with a stored key and value first. It
 * then moves cars with Game.Put, advances time with Engine.Run or Engine.Step, clicks buttons by
 * name, and checks GameManager fields, UI visibility and PlayerPrefs. Money assertions assume a
 * stored balance of 2000 before a race, so every reward is checked as an increase on that figure.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class RaceTests
{
    [Fact]
    public void SetupMutesAsStoredSwitchesOnTheLevelAndPlacesTheCars()
    {
        // The "sfx" key is stored as 0 before the race, and the asserts expect the sound effects
        // to come up muted while the background music stays on.
        GameManager game = Game.Race("sfx", 0);
        LevelProperty level = LevelManager.LMinstance.LevelDetail[0];
        Assert.True(game.SFX.mute && !game.BG.mute);
        Assert.Contains(RenderSettings.skybox, game.SkyBox);
        Assert.Equal(RCC_Settings.ControllerType.Mobile, RCC_Settings.Instance.controllerType);
        Assert.True(level.Level.activeSelf && !LevelManager.LMinstance.LevelDetail[1].Level.activeSelf);
        // The player takes spawn point 3 and the three AI cars take points 0 to 2, so all four
        // points of the level are used.
        Assert.Equal(level.CarInstaPoint[3].transform.position, game.CurrentPlayer.transform.position);
        Assert.Equal(3, game.Aicars.Length);
        for (int i = 0; i < 3; i++)
            Assert.Equal(level.CarInstaPoint[i].transform.position, game.Aicars[i].transform.position);
        Assert.Equal(game.CurrentPlayer.transform, Camera.main.GetComponent<SmoothFollow>().target);
        Assert.Equal(4, RankManager.RMInstance.CarsPropertys.Length);
    }

    [Fact]
    public void CountdownShowsThreeSymbolsThenStartsTheRace()
    {
        GameManager game = Game.Race();
        // At 1.5 seconds the first countdown sprite is showing and the driving UI is still hidden.
        // The later 4.5 seconds bring the total to 6, when the countdown is over and the race has
        // started.
        Engine.Run(1.5f);
        Assert.Equal(game.countDownSymbol[0], game.countDownImage[0].sprite);
        Assert.False(Game.Shown("Gas") || Game.Shown("Pause"));
        Engine.Run(4.5f);
        Assert.DoesNotContain(game.countDownImage, image => image.enabled);
        Assert.True(Game.Shown("Gas") && Game.Shown("Pause") && Game.Shown("Controls"));
        Assert.True(game.CurrentPlayer.GetComponent<CarsProperty>().Starts);
        Engine.Run(1f);
        // One more second after the start, every AI car must have a positive speed, which shows
        // the AI is released together with the player.
        Assert.All(game.Aicars, car => Assert.True(car.GetComponent<RCC_CarControllerV3>().speed > 0));
    }

    [Fact]
    public void CarsFollowTheirWaypointsAndTheRankTextFollowsThePlayer()
    {
        GameManager game = Game.Started();
        Engine.Run(3f);
        Assert.All(game.Aicars, car => Assert.True(car.GetComponent<CarsProperty>().currentWaypoint > 0));
        // The player has not moved after three seconds while the AI cars passed waypoints, so it
        // is last of four.
        Assert.Equal("4/4", game.RankText.text);
        // Putting the player beside waypoint 10 takes it past every AI car, so both the HUD rank
        // and the car's own rank text become 1.
        Game.Put(game.CurrentPlayer, Game.Beside(10));
        Engine.Run(1f);
        Assert.Equal(10, game.CurrentPlayer.GetComponent<CarsProperty>().currentWaypoint);
        Assert.Equal("1/4", game.RankText.text);
        Assert.Equal("1", game.CurrentPlayer.GetComponent<CarsProperty>().RankDisp.text);
    }

    /// <summary>
    /// Visits waypoints 0 to 22 in order, which is one full lap of 23 waypoints, and then crosses
    /// the finish at (2, 0, -5), the same point the win tests use.
    /// </summary>
    static void Loop(GameObject car)
    {
        for (int i = 0; i < 23; i++)
            Game.Put(car, Game.Beside(i));
        Game.Put(car, new Vector3(2, 0, -5));
    }

    [Fact]
    public void WithTwoLapsStoredTheFinishCountsOnlyAfterTheSecondLoop()
    {
        GameManager game = Game.Started("Lap", 2);
        CarsProperty player = game.CurrentPlayer.GetComponent<CarsProperty>();
        Loop(game.CurrentPlayer);
        // After one loop the lap text reads 2 while Counter is still 0, so no finish is recorded
        // before the stored lap count of 2 is reached.
        Assert.Equal("2", player.Lap.text);
        Assert.Equal(0, game.Counter);
        Loop(game.CurrentPlayer);
        Assert.Equal(2, player.currentLap);
        Assert.Equal(1, game.Counter);
        Assert.True(Game.Shown("GameOverMenu"));
    }

    [Fact]
    public void ALapCountsOnlyAfterTheHalfwayWaypointAlsoForACarWithoutALapText()
    {
        GameManager game = Game.Started("Lap", 2);
        CarsProperty car = game.Aicars[0].GetComponent<CarsProperty>();
        // Clearing Lap checks that lap counting does not depend on the car having a lap text to
        // update.
        car.Lap = null;
        Game.Put(game.Aicars[0], Game.Beside(5));
        // Reaching waypoint 22 after only waypoint 5 gives no lap, because waypoint 11 (about
        // halfway through 23) was never passed. Waypoints 11 and 22 are each visited twice next,
        // and exactly one lap is counted.
        Game.Put(game.Aicars[0], Game.Beside(22));
        Assert.Equal(0, car.currentLap);
        Game.Put(game.Aicars[0], Game.Beside(11));
        Game.Put(game.Aicars[0], Game.Beside(11));
        Game.Put(game.Aicars[0], Game.Beside(22));
        Game.Put(game.Aicars[0], Game.Beside(22));
        Assert.Equal(1, car.currentLap);
    }

    [Fact]
    public void DrivingBackAlongTheTrackShowsTheWrongWaySign()
    {
        GameManager game = Game.Started();
        RCC_MobileButtons pedals = RCC_MobileButtons.RMBInstance;
        pedals.Gas.pressing = true;
        Engine.Run(4f);
        Assert.False(game.WrongWayIndicator.GetComponent<Image>().enabled);
        // Four seconds of gas put the car in motion on the track. Two seconds of steering left
        // then turn it around, and one more second of driving against the waypoint order shows the
        // wrong-way image.
        pedals.Left.pressing = true;
        Engine.Run(2f);
        pedals.Left.pressing = false;
        Engine.Run(1f);
        Assert.True(game.WrongWayIndicator.GetComponent<Image>().enabled);
    }

    [Fact]
    public void WaterSpraysTheWheelsAndSplashesOnce()
    {
        GameManager game = Game.Started();
        CarsProperty player = game.CurrentPlayer.GetComponent<CarsProperty>();
        int splashes = Engine.Objects.Count(go => go.name == "WaterSplash");
        // (-63, 0, 30) is expected to lie in water. A single step adds exactly one WaterSplash
        // object and turns on the wheel water effects.
        Game.Put(game.CurrentPlayer, new Vector3(-63, 0, 30));
        Engine.Step();
        Assert.Equal(splashes + 1, Engine.Objects.Count(go => go.name == "WaterSplash"));
        Assert.True(player.FrontLeftWheelWater.activeSelf && player.RearRightWheelWater.activeSelf);
        Engine.Run(2f);
        // Two seconds later the splash count is back to its earlier value, so each splash object
        // is removed after a short time.
        Assert.Equal(splashes, Engine.Objects.Count(go => go.name == "WaterSplash"));
        Game.Put(game.CurrentPlayer, Game.Beside(2));
        Assert.False(player.FrontLeftWheelWater.activeSelf);
    }

    [Fact]
    public void TheRespawnTriggerPutsThePlayerBackAtItsWaypointFacingTheNextEvenAtTheLast()
    {
        GameManager game = Game.Started();
        Game.Put(game.CurrentPlayer, Game.Beside(2));
        // (20, 0, 40) sets off the respawn trigger after waypoint 2. The car reappears at (0, 1,
        // 40), one unit up and facing +z, and after 0.5 seconds it has come down to y = 0.
        Game.Put(game.CurrentPlayer, new Vector3(20, 0, 40));
        Transform car = game.CurrentPlayer.transform;
        Assert.Equal(new Vector3(0, 1, 40), car.position);
        Assert.True(car.forward.z > 0.99f);
        Engine.Run(0.5f);
        Assert.Equal(0f, car.position.y);
        Game.Put(game.CurrentPlayer, Game.Beside(22));
        // From the last waypoint (22) the car respawns at (0, 1, -12), still facing +z, so the
        // facing direction wraps around to the first waypoint.
        game.CurrentPlayer.GetComponent<CarsProperty>().Spawn();
        Assert.Equal(new Vector3(0, 1, -12), car.position);
        Assert.True(car.forward.z > 0.99f);
    }

    [Fact]
    public void AWinListsThePlayerPaysTheTopRewardAndUnlocksTheNextLevel()
    {
        GameManager game = Game.Started();
        Game.Put(game.CurrentPlayer, new Vector3(2, 0, -5));
        Assert.Equal("Player", game.NameText[0].text);
        Assert.True(Game.Shown("GameOverMenu") && !Game.Shown("Gas") && !Game.Shown("RankHeader"));
        Assert.False(game.CurrentPlayer.GetComponent<RCC_CarControllerV3>().engineRunning);
        // Winning pays 5000 on top of the stored 2000, which gives 7000. The Unlock value rises
        // from 1 to 2.
        Assert.Equal(7000, PlayerPrefs.GetInt("Money"));
        Assert.Equal(2, PlayerPrefs.GetInt("Unlock"));
    }

    [Fact]
    public void FinishersAreListedInOrderAndThePlayerIsPaidForItsPlace()
    {
        GameManager game = Game.Started();
        Game.Put(game.Aicars[2], new Vector3(-2, 0, -5));
        Game.Put(game.Aicars[0], new Vector3(-2, 0, -5));
        Game.Put(game.CurrentPlayer, new Vector3(2, 0, -5));
        // Cars are listed in the order they cross the line. The fourth slot stays empty because
        // one AI car has not finished.
        Assert.Equal(new[] { game.Aicars[2].name, game.Aicars[0].name, "Player", "" }, game.NameText.Select(t => t.text));
        // Third place pays 1500, and Unlock stays at 1 because only a win advances it.
        Assert.Equal(1500, game.WonMoney);
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock"));
    }

    [Theory]
    [InlineData(1, 5000)]
    [InlineData(2, 3500)]
    [InlineData(3, 1500)]
    [InlineData(4, 500)]
    [InlineData(5, 100)]
    public void EachPlaceHasItsReward(int place, int reward)
    {
        GameManager game = Game.Race();
        game.Counter = place;
        game.GameOver(place);
        Assert.Equal(reward, game.WonMoney);
        // Rewards by place are 5000, 3500, 1500, 500 and 100, each added to the stored 2000.
        Assert.Equal(2000 + reward, PlayerPrefs.GetInt("Money"));
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 3)]
    [InlineData(13, 13)]
    public void AWinUnlocksOnlyAtTheNewestUnlockedLevel(int unlocked, int after)
    {
        GameManager game = Game.Race("Unlock", unlocked);
        game.Counter = 1;
        game.GameOver(1);
        // A win raises Unlock from 1 to 2, but values of 3 and 13 stay the same, so a win only
        // unlocks a new level when it is played at the newest unlocked one.
        Assert.Equal(after, PlayerPrefs.GetInt("Unlock"));
    }

    [Fact]
    public void TheAiNeverTakesThePlayersModel()
    {
        for (int car = 0; car < 4; car++)
        {
            GameManager game = Game.Race("Car", car);
            string[] models = CarManager.Instance.AICarProperty.Select(p => p.CarName).ToArray();
            // For each stored player car index from 0 to 3, the AI cars use exactly the other
            // three model names, compared without regard to order.
            Assert.Equal(models.Where((name, i) => i != car).OrderBy(n => n), game.Aicars.Select(a => a.name).OrderBy(n => n));
        }
    }

    [Fact]
    public void PauseStopsTheRaceResumeGoesOnRestartAndMenuLoadTheirScenes()
    {
        GameManager game = Game.Started();
        Game.Click("Pause");
        Vector3 before = game.Aicars[0].transform.position;
        Engine.Run(1f);
        // While paused, an AI car keeps the same position through a full second of engine time.
        Assert.Equal(before, game.Aicars[0].transform.position);
        Assert.True(Game.Shown("PauseMenu") && !Game.Shown("Pause"));
        Game.Click("Resume");
        Engine.Run(1f);
        Assert.NotEqual(before, game.Aicars[0].transform.position);
        Game.Click("Pause");
        Game.Click("Restart");
        // Restarting from the pause menu reloads scene 1 with a new GameManager and sets the time
        // scale back to 1. The following six seconds let the new race finish its countdown before
        // Pause is clicked again.
        Assert.True(GameManager.GMInstance != game && Time.timeScale == 1f);
        Assert.Equal(1, Application.loadedLevel);
        Engine.Run(6f);
        Game.Click("Pause");
        Game.Click("Menu");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void ControlMenuPausesAndEachChoiceResumesWithItsController()
    {
        GameManager game = Game.Started();
        string[] choices = { "Tilt", "Wheel", "Buttons" };
        // The choices map to mobileController values in order: Tilt to 1, Wheel to 2, Buttons to
        // 0. After each choice all four pedal buttons must still be enabled.
        int[] controllers = { 1, 2, 0 };
        for (int i = 0; i < 3; i++)
        {
            Game.Click("Controls");
            Assert.True(Game.Shown("ControlMenu") && Time.timeScale == 0f);
            Game.Click(choices[i]);
            Assert.True(!Game.Shown("ControlMenu") && Time.timeScale == 1f && Game.Shown("Pause"));
            Assert.Equal(controllers[i], RCC_MobileButtons.RMBInstance.mobileController);
            Assert.All(new[] { game.Gas, game.Brake, game.Left, game.Right }, pedal => Assert.True(pedal.GetComponent<Button>().enabled));
        }
    }

    [Fact]
    public void GameOverButtonsRestartTheRaceOrGoToTheMenuWithTheMoney()
    {
        GameManager game = Game.Started();
        Game.Put(game.CurrentPlayer, new Vector3(2, 0, -5));
        Game.Click("PlayAgain");
        Assert.True(Application.loadedLevel == 1 && GameManager.GMInstance != game);
        Engine.Run(6f);
        Game.Put(GameManager.GMInstance.CurrentPlayer, new Vector3(2, 0, -5));
        Game.Click("MainMenu");
        Assert.Equal(0, Application.loadedLevel);
        // 12000 is the stored 2000 plus two first-place rewards of 5000, one for each win before
        // MainMenu is clicked.
        Assert.Equal("12000", MainMenuManager.MMInstance.MoneyText.text);
    }
}

/*
 * Drives the game scene end to end through the host's command strings. Each test enters a level
 * with StartLevel or free mode with StartFree, then sends key, click, move, tilt, steer and wait
 * commands through Play. It then checks the scene's active objects, the HUD clock and HP slider,
 * the saved progress and coins, and the lines the host printed. The constructor runs after the
 * base constructor has reset the engine, so every test starts in level mode with
 * HUDController.IsReseting cleared; StartFree switches the mode by clicking Free.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game scene, played through the host's scenes and commands.
public class GameTests : EngineTest
{
    public GameTests()
    {
        SaveController.SetLevelMode();
        HUDController.IsReseting = false;
    }

    /// <summary>
    /// Looked up again on each read, so after a restart or next level loads the game scene again it
    /// returns that scene's HUDController and not the one from the earlier load.
    /// </summary>
    static HUDController Hud { get { return GameObject.Find("HUDController").GetComponent<HUDController>(); } }
    static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
    /// <summary>
    /// Each scene load prints one "scene: " line, so counting those lines gives how many times that
    /// scene was loaded.
    /// </summary>
    static int Loads(string scene) { return Engine.Printed.Count(l => l == "scene: " + scene); }

    // From the menu's Free button into free mode, past loading and tap-to-start.
    static void StartFree(int selected)
    {
        SaveController.SaveSelectedLevel(selected);
        StartGame();
        Play("click Free", "wait 2.2", "click Tap");
    }

    /// <summary>
    /// Level index n is expected to show Stage(n+1): index 0 gives Stage1 under Desert, index 3
    /// gives Stage4 under Snow, and index 1 gives Stage2 under Default.
    /// </summary>
    [Theory]
    [InlineData(0, "Desert")]
    [InlineData(3, "Snow")]
    [InlineData(1, "Default")]
    public void LevelShowsItsStageAndSkyWithTheVehicleAtItsStart(int level, string sky)
    {
        StartLevel(level);
        Assert.Equal(sky, RenderSettings.skybox.name);
        Assert.Single(Engine.Live(), g => g.name.StartsWith("Stage") && g.activeInHierarchy);
        Assert.Equal("CarStartPostion", Player.transform.parent.name);
        Assert.Equal("Stage" + (level + 1), Player.transform.parent.parent.name);
        // The mobile controller must drive the same CarControl that sits on the Player, not some
        // other vehicle's.
        Assert.Same(Player.GetComponent<CarControl>(), Object.FindObjectOfType<EdyMobileController>().car_control);
    }

    [Fact]
    public void FreeModeShowsLevel3WithSky2AndTheVehicleThere()
    {
        // The saved selection is 5, yet free mode must show Stage4 under the Snow sky, the same
        // stage and sky the level index 3 case expects, with Stage6 hidden.
        StartFree(5);
        Assert.Equal("Snow", RenderSettings.skybox.name);
        Assert.NotNull(Find("Stage4"));
        Assert.Null(Find("Stage6"));
        Assert.Equal("Stage4", Player.transform.parent.parent.name);
    }

    [Fact]
    public void GasBrakeAndWheelDriveTheVehicleAndBrakeLightsFollowTheBrake()
    {
        StartLevel(0);
        Play("key W down", "wait 1", "key W up");
        // One second of W must carry the vehicle past z = 1 while x stays 0 to three decimals, so
        // driving straight adds no sideways drift.
        Assert.True(Player.transform.position.z > 1);
        Assert.Equal(0, Player.transform.position.x, 3);
        Play("key S down", "wait 1");
        // A further second of S must bring the speed to 0 within three decimals and turn the brake
        // light LightBL on.
        Assert.Equal(0, Player.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Light light = Player.GetComponent<CarControl>().LightBL;
        Assert.True(light.enabled);
        // Releasing S turns the light off; after steer 90 and a click on Gas, a second of driving
        // must move the vehicle past x = 0.1.
        Play("key S up", "steer 90", "click Gas", "wait 1");
        Assert.False(light.enabled);
        Assert.True(Player.transform.position.x > 0.1f);
    }

    [Fact]
    public void GearDAndRSwapTheirButtonsAndTheDirection()
    {
        StartLevel(0);
        // Once GearD is clicked, W drives backwards (z velocity below -4) and GearD hides;
        // clicking GearR swaps back, and 2 s later z velocity is above 4.
        Play("click GearD", "key W down", "wait 1");
        Assert.True(Player.GetComponent<Rigidbody>().velocity.z < -4);
        Assert.Null(Find("GearD"));
        Play("click GearR", "wait 2");
        Assert.True(Player.GetComponent<Rigidbody>().velocity.z > 4);
        Assert.Null(Find("GearR"));
    }

    [Fact]
    public void RunStartsFrozenThenTapStartsTheClockWithTheLevelsTime()
    {
        SaveController.SaveSelectedLevel(2);
        StartGame();
        VersionController.LoadVersionScene();
        // Loading lasts about 2.2 s: it is still shown after 1 s and gone after 1.2 s more, with
        // time at 0.01 and audio paused until Tap.
        Play("wait 1");
        Assert.Equal(0.01f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.NotNull(Find("Loading"));
        Assert.Null(Find("TapToStart"));
        Play("wait 1.2");
        Assert.Null(Find("Loading"));
        Play("click Tap");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Null(Find("TapToStart"));
        // Level index 2 is expected to start at 80 s; the range allows the clock to move by up to
        // 0.1 s in the frame that runs the Tap.
        Assert.InRange(Hud.showtime, 79.9f, 80f);
    }

    [Fact]
    public void LevelClockCountsDownAndRunningOutEndsOnTheCrashScreen()
    {
        StartLevel(0);
        Play("wait 1");
        Assert.Equal("00:59", Text("Time"));
        // With one second left, 0.9 s later there is no crash yet, and after 0.2 s more (1.1 s in
        // all) the time has run out and Crash shows.
        Hud.showtime = 1;
        Play("wait 0.9");
        Assert.Null(Find("Crash"));
        Play("wait 0.2");
        Assert.NotNull(Find("Crash"));
    }

    [Fact]
    public void FreeModeClockCountsUp()
    {
        StartFree(0);
        float start = Hud.showtime;
        Play("wait 1");
        // Play runs one frame for the command and then the rounded wait, so about one second plus
        // a frame passes; the range allows for that frame.
        Assert.InRange(Hud.showtime - start, 0.9f, 1.1f);
    }

    [Fact]
    public void PauseStopsTheClockWithAnAdAndResumeRestartsIt()
    {
        StartLevel(0);
        Play("click Pause");
        float t = Hud.showtime;
        Play("wait 1");
        // Pause sets timeScale to 0, so the clock holds exactly while waiting, and an interstitial
        // is printed.
        Assert.Equal(t, Hud.showtime);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Printed("ad: interstitial"));
        Play("click Resume", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("Paused"));
        // After Resume and one second the level clock has counted down by more than 0.9 s; Escape
        // pressed and released then reopens Paused as the Pause button does.
        Assert.True(Hud.showtime < t - 0.9f);
        Play("key Escape down", "key Escape up");
        Assert.NotNull(Find("Paused"));
    }

    [Fact]
    public void TippingOverCrashesAndTheCrashButtonsComeAfterHalfASecond()
    {
        StartLevel(0);
        // A 30 degree tilt held 0.5 s is not a crash; a 90 degree tilt crashes at once, and
        // CrashButtons appear only after 0.6 s more.
        Play("tilt Player 30", "wait 0.5");
        Assert.Null(Find("Crash"));
        Play("tilt Player 90");
        Assert.NotNull(Find("Crash"));
        Assert.Null(Find("CrashButtons"));
        Play("wait 0.6");
        Assert.NotNull(Find("CrashButtons"));
    }

    /// <summary>
    /// Free mode loses 20 HP after 0.4 s of gas and 10 HP after 0.25 s, so the loss grows with
    /// speed; level mode keeps 100 HP and plays no crash sound.
    /// </summary>
    [Theory]
    [InlineData(true, 0.4, 80)]
    [InlineData(true, 0.25, 90)]
    [InlineData(false, 0.4, 100)]
    public void HittingTheTerrainCostsHpInFreeModeBySpeed(bool free, float gas, int hp)
    {
        if (free)
            StartFree(0);
        else
            StartLevel(0);
        // A run restarted after one that ended at 0 HP starts again at full HP.
        SaveController.car_hp = 0;
        // Restart loads the game scene again, so the run needs another 2.2 s of loading and a Tap
        // before it takes input.
        Play("click Pause", "click Restart", "wait 2.2", "click Tap");
        Play("key W down", "wait " + gas, "move Player 12 0 10");
        Assert.Equal(hp, SaveController.car_hp);
        // The HP slider shows HP over 100, so 80 HP must read 0.8.
        Assert.Equal(hp / 100f, Hud.hp.value, 3);
        Assert.Equal(free, Printed("sound: crash"));
        Assert.Null(Find("Crash"));
    }

    [Fact]
    public void FirstTerrainHitAfterAResetIsIgnoredAndHpZeroCrashes()
    {
        StartFree(0);
        SaveController.car_hp = 20;
        // Reset is accepted 1.6 s in and sets IsReseting; the first terrain hit after it is
        // ignored and clears the flag, so HP stays 20.
        Play("wait 1.6", "click Reset", "key W down", "wait 0.4", "move Player 12 0 10");
        Assert.Equal(20, SaveController.car_hp);
        Assert.False(HUDController.IsReseting);
        // Moving away and back makes a second hit at the same 0.4 s speed, which costs 20 and
        // takes HP from 20 to 0, and that crashes.
        Play("move Player 0 0 30", "move Player 12 0 10");
        Assert.Equal(0, SaveController.car_hp);
        Assert.NotNull(Find("Crash"));
    }

    [Fact]
    public void LosingTheCargoCrashes()
    {
        StartLevel(0);
        // Lifting the Cargo 100 units above its place counts as losing it.
        Play("move Cargo 0 100 0");
        Assert.NotNull(Find("Crash"));
    }

    [Fact]
    public void PassengerBoardsAtThePickUpAndLeavesAtTheDropOffThenStopsAreFinished()
    {
        StartLevel(0);
        LevelController level = GameSelectScene._instanced.GetCurControll();
        // BusStop2 stays hidden until the passenger boards at the stop reached by the move to (4,
        // 0, 20).
        Assert.Null(Find("BusStop2"));
        Play("move Player 4 0 20", "wait 2");
        // Passing true also finds the rider if it is inactive under the vehicle.
        PeopleController rider = Player.GetComponentInChildren<PeopleController>(true);
        Assert.Equal("Passenger1", rider.name);
        Assert.Equal("Door", rider.transform.parent.name);
        Assert.NotNull(Find("BusStop2"));
        Assert.False(level.IsFinished());
        Play("move Player 4 0 40", "wait 2");
        // At (4, 0, 40) the rider is moved under BusStop2, and only then does IsFinished turn
        // true.
        Assert.Equal("BusStop2", rider.transform.parent.name);
        Assert.True(level.IsFinished());
    }

    /// <summary>
    /// Index 4 with 0 passed saves 5 and pays 260; index 2 with 10 passed keeps 10 and pays 180;
    /// index 29 with 29 passed keeps 29, shows no Reward and shows GameFinished instead.
    /// </summary>
    [Theory]
    [InlineData(4, 0, 5, "+260")]
    [InlineData(2, 10, 10, "+180")]
    [InlineData(29, 29, 29, null)]
    public void FinishingSavesProgressAndPaysOrShowsTheGameFinished(int level, int passed, int after, string reward)
    {
        SaveController.SaveLevel(passed);
        StartLevel(level);
        int coins = SaveController.GetPoints();
        Play("move Player 0 0 70");
        Assert.Equal(after, SaveController.GetLevels());
        Assert.Equal(reward, Find("Reward")?.GetComponent<Text>().text);
        // The coins rise by the Reward's number, so "+260" adds 260, and stay the same when no
        // Reward is shown.
        Assert.Equal(coins + (reward == null ? 0 : int.Parse(reward)), SaveController.GetPoints());
        Assert.Equal(reward == null, Find("GameFinished") != null);
    }

    [Fact]
    public void CheckpointLevelFinishesOnlyAfterPassingItsLight()
    {
        StartLevel(1);
        Play("move Player 0 0 70", "wait 1");
        Assert.Null(Find("Finished"));
        // Level index 1 does not finish at z 70 until the vehicle has gone back to z 60, where the
        // CheckpointLight hides, and then on to 70.
        Play("move Player 0 0 60", "move Player 0 0 70");
        Assert.Null(Find("CheckpointLight"));
        Assert.NotNull(Find("Finished"));
    }

    [Fact]
    public void AfterARunNextLevelRestartAndMainMenuLoadTheirScenes()
    {
        StartLevel(0);
        Play("move Player 0 0 70");
        Assert.Null(Find("NextLevel"));
        // NextLevel appears only after 0.6 s; it saves selected level 1 and loads GameScene a
        // second time, and Restart loads it a third time on the same Stage2.
        Play("wait 0.6", "click NextLevel");
        Assert.Equal(1, SaveController.GetSelectedLevel());
        Assert.Equal(2, Loads("GameScene"));
        Play("wait 2.2", "click Tap", "click Pause", "click Restart");
        Assert.Equal(3, Loads("GameScene"));
        Assert.NotNull(Find("Stage2"));
        Play("wait 2.2", "click Tap", "click Pause", "click MainMenu");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        Assert.True(HUDController.IsBackFormHUD);
    }

    [Fact]
    public void CameraSwitchSwapsViewAndWheelAndResetLiftsOnceIn1_5s()
    {
        StartLevel(0);
        Play("click Camera");
        Assert.NotNull(Find("CabCamera"));
        Assert.Null(Find("ChaseCamera"));
        Assert.NotNull(Find("SteeringWheelInside"));
        Assert.Null(Find("SteeringWheelOutside"));
        Play("click Camera");
        Assert.NotNull(Find("ChaseCamera"));
        Assert.NotNull(Find("SteeringWheelOutside"));
        // Reset is accepted only 1.5 s after the last one: of the two clicks after 1.6 s only the
        // first counts (y = 5), and one more after 1.6 s more gives y = 10.
        Play("wait 1.6", "click Reset", "click Reset");
        Assert.Equal(5, Player.transform.position.y, 3);
        Play("wait 1.6", "click Reset");
        Assert.Equal(10, Player.transform.position.y, 3);
    }
}

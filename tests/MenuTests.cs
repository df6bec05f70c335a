/*
 * Drives the menu scene through host clicks after StartGame: browsing, buying and paying for
 * vehicles in the garage, the level pages and their locks, the Play, Free and WatchAd buttons, and
 * the coins label. The constructor runs after the base reset and clears IsBackFormHUD and sets
 * game_type to 2, so each test starts from the same static mode unless it sets its own. The level
 * helpers read a button's number from the Text on its first child and count the level as open when
 * that Text is enabled and the second child is inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    public MenuTests()
    {
        HUDController.IsBackFormHUD = false;
        SaveController.game_type = 2;
    }

    static GarageController Garage() { return Find("Garage").GetComponent<GarageController>(); }
    static Transform Level(int n) { return Find("Level" + n).transform; }
    static string Number(int n) { return Level(n).GetChild(0).GetComponent<Text>().text; }
    static bool Open(int n) { return Level(n).GetChild(0).GetComponent<Text>().enabled && !Level(n).GetChild(1).gameObject.activeSelf; }
    static int Loads(string scene) { return Engine.Printed.Count(l => l == "scene: " + scene); }

    [Fact]
    public void FirstRunUnlocksVehicleZeroAndPaysLevelsOnceAndTheLabelFollowsCoins()
    {
        PlayerPrefs.SetInt("levels", 3);
        StartGame();
        Assert.Equal(1, SaveController.IsVehicleUnlocked(0));
        Assert.Equal("3000", Text("Coins"));
        Play("click Play", "wait 1");
        Assert.Equal(2, Loads("SelectLevel"));
        Assert.Equal(3000, SaveController.GetPoints());
        // The coins label follows the saved points without a click: 3000 minus 1000 reads 2000.
        SaveController.SavePoints(-1000);
        Assert.Equal("2000", Text("Coins"));
    }

    [Fact]
    public void NextShowsALockedVehicleWithItsPriceAndPreviousTheOwnedOne()
    {
        StartGame();
        Play("click Next");
        // Vehicle 1 is locked, so it shows Buy and its price of 9000; the owned vehicle 0 shows no
        // Buy and an empty price.
        Assert.NotNull(Find("Bus1"));
        Assert.Null(Find("Bus0"));
        Assert.NotNull(Find("Buy"));
        Assert.Equal("9000", Text("Price"));
        Play("click Previous");
        Assert.NotNull(Find("Bus0"));
        Assert.Null(Find("Buy"));
        Assert.Equal("", Text("Price"));
    }

    [Fact]
    public void GarageWrapsAroundBothWays()
    {
        StartGame();
        Play("click Previous");
        // The garage holds vehicles 0 to 4: Previous from 0 wraps to 4, and Next from 4 wraps back
        // to 0.
        Assert.Equal(4, Garage().selected);
        Assert.NotNull(Find("Bus4"));
        Play("click Next");
        Assert.Equal(0, Garage().selected);
        Assert.NotNull(Find("Bus0"));
    }

    [Fact]
    public void BuyingTakesEqualCoinsAndTooFewShowTheToast()
    {
        PlayerPrefs.SetInt("levels", 9);
        StartGame();
        // Nine levels pay 9000 coins, exactly vehicle 1's price, so buying it leaves 0; vehicle 2
        // then stays locked, the coins stay 0 and a toast is printed.
        Play("click Next", "click Buy");
        Assert.Equal(1, SaveController.IsVehicleUnlocked(1));
        Assert.Equal("0", Text("Coins"));
        Assert.Null(Find("Buy"));
        Play("click Next", "click Buy");
        Assert.Equal(0, SaveController.IsVehicleUnlocked(2));
        Assert.Equal(0, SaveController.GetPoints());
        Assert.True(Printed("toast: Not enough coins!"));
    }

    [Fact]
    public void PlayKeepsAnUnlockedVehicleAndSetsLevelModeButALockedOneDoesNothing()
    {
        SaveController.UnlockVehicle(3);
        SaveController.game_type = 1;
        StartGame();
        // Previous from vehicle 0 shows the locked vehicle 4, so Play loads nothing and free mode
        // remains; a second Previous shows the unlocked vehicle 3, whose Play selects it, sets
        // level mode and loads SelectLevel.
        Play("click Previous", "click Play");
        Assert.Equal(1, Loads("SelectLevel"));
        Assert.True(SaveController.IsFreeMode());
        Play("click Previous", "click Play");
        Assert.Equal(3, SaveController.GetSelectedVehicle());
        Assert.True(SaveController.IsLevelMode());
        Assert.Equal(2, Loads("SelectLevel"));
    }

    [Fact]
    public void FreeShowsLoadingAndLoadsTheGameInFreeMode()
    {
        SaveController.car_hp = 40;
        StartGame();
        // Program.Run acts without stepping a frame, so Loading is seen before the next frame
        // loads GameScene; going free also refills car_hp from 40 to 100.
        Program.Run("click Free");
        Assert.NotNull(Find("Loading"));
        Engine.Step();
        Assert.True(Printed("scene: GameScene"));
        Assert.True(SaveController.IsFreeMode());
        Assert.Equal(100, SaveController.car_hp);
    }

    [Fact]
    public void WatchAdPlaysAVideoAndPaysFivehundred()
    {
        StartGame();
        // Watching the video pays 500, and the coins label shows it at once.
        Play("click WatchAd");
        Assert.True(Printed("ad: rewardedVideo"));
        Assert.Equal(500, SaveController.GetPoints());
        Assert.Equal("500", Text("Coins"));
    }

    [Fact]
    public void PayAsksBillingWhichAnswersUnpaidAndAPaidAnswerUnlocksTheShownVehicle()
    {
        StartGame();
        Play("click Next", "click Next", "click Pay");
        // A success answer of "vehicle2" alone leaves the vehicle locked; it unlocks only when a
        // second field follows after ";", and then Buy hides.
        Assert.True(Printed("billing: vehicle2 not paid"));
        CytarenSdk.Instance.PaySuccessInTouch("vehicle2");
        Assert.Equal(0, SaveController.IsVehicleUnlocked(2));
        Assert.NotNull(Find("Buy"));
        CytarenSdk.Instance.PaySuccessInTouch("vehicle2;A7");
        Assert.Equal(1, SaveController.IsVehicleUnlocked(2));
        Assert.Null(Find("Buy"));
    }

    [Fact]
    public void ItemLookUps()
    {
        StartGame();
        CytarenSdk sdk = CytarenSdk.Instance;
        // Item names run vehicle0 to vehicle4: vehicle3 is index 3, an unknown name gives -1,
        // index 5 gives an empty name, and GetProductInfo returns its second argument here.
        Assert.Equal(3, sdk.GetItemIdx("vehicle3"));
        Assert.Equal(-1, sdk.GetItemIdx("coins"));
        Assert.Equal("vehicle4", sdk.GetIteamName(4));
        Assert.Equal("", sdk.GetIteamName(5));
        Assert.Equal("INR 10", sdk.GetProductInfo("vehicle1", "INR 10"));
    }

    [Fact]
    public void LevelPagesLockPastTheProgressAndArrowsTurnThreePages()
    {
        // With 2 levels passed, levels 1 to 3 are open and 4 is locked; the first page has no Left
        // arrow.
        PlayerPrefs.SetInt("levels", 2);
        StartGame();
        Assert.Null(Find("Left"));
        Assert.Equal("3", Number(3));
        Assert.True(Open(3));
        Assert.False(Open(4));
        // Pages hold ten levels: two Rights reach the last page, numbered 21 to 30, where Right
        // hides and 21 is locked; each Left goes back one page, to 11 and then 1.
        Play("click Right", "click Right");
        Assert.Null(Find("Right"));
        Assert.Equal("21", Number(1));
        Assert.Equal("30", Number(10));
        Assert.False(Open(1));
        Play("click Left");
        Assert.NotNull(Find("Right"));
        Assert.Equal("11", Number(1));
        Play("click Left");
        Assert.Null(Find("Left"));
        Assert.Equal("1", Number(1));
    }

    [Fact]
    public void AnOpenLevelLoadsTheGameAndALockedOneDoesNothing()
    {
        PlayerPrefs.SetInt("levels", 12);
        StartGame();
        // With 12 passed, levels up to 13 are open: on page two Level4 is number 14, locked and
        // loading nothing, while Level3 is number 13 and selects index 12.
        Play("click Right", "click Level4");
        Assert.Equal(0, Loads("GameScene"));
        Program.Run("click Level3");
        Assert.NotNull(Find("Loading"));
        Engine.Step();
        Assert.Equal(12, SaveController.GetSelectedLevel());
        Assert.True(Printed("scene: GameScene"));
    }
}

/*
 * Checks the ad, billing and promotion code behind CytarenSdk and the menu's gift, exit,
 * more-games and promo panels. Most tests click through the host and then read the lines it
 * printed for opened store pages, ads and quits, where store pages share the Store prefix and
 * differ in a package suffix. Some call CytarenSdk or Advertisement directly. One changes
 * CurrentCulture to check that a saved watch time reads back the same under another culture.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class SdkTests : EngineTest
{
    const string Store = "open: https://play.google.com/store/apps/details?id=com.sample.";

    static Gift Gift() { return Find("Gift").GetComponent<Gift>(); }

    [Fact]
    public void GiftItemsPayAndDialogsShowAndHide()
    {
        StartGame();
        int coins = SaveController.GetPoints();
        Play("click GiftOpen");
        Assert.Equal("Free coins", Text("Item1Title"));
        Assert.Equal("Get it for 300 coins", Text("Item2Description"));
        Play("click Item2");
        Assert.True(Printed(Store + "truckdriver"));
        // Item2 opens its store page and pays 300 at once, with the Awarded dialog shown.
        Assert.Equal(coins + 300, SaveController.GetPoints());
        Assert.NotNull(Find("Awarded"));
        Play("click AwardedOk", "click Item1");
        Assert.True(Printed("ad: rewardedVideo"));
        // Item1 plays a rewarded video and adds 200 more, 500 over the start in all; calling
        // VideoRewarded and then GiftVideo brings it to 600.
        Assert.Equal(coins + 500, SaveController.GetPoints());
        Gift().VideoRewarded();
        Play("click AwardedOk", "click GiftVideo");
        Assert.Equal(coins + 600, SaveController.GetPoints());
        Assert.Null(Find("Awarded"));
        Play("click GiftClose");
        Assert.Null(Find("GiftDialog"));
    }

    [Theory]
    [InlineData("star", "video")]
    [InlineData("download", "download")]
    [InlineData("follow", "follow")]
    [InlineData("heart", "heart")]
    public void GiftIconFollowsItsName(string icon, string sprite)
    {
        StartGame();
        // The data is twelve fields split by "<->", six for each item, with the icon name first;
        // the other fields here are filler. The name star is expected to show the video sprite,
        // and the other names show sprites of their own name.
        Gift().SetData(string.Join("<->", icon, "a", "b", "1", "c", "d", icon, "e", "f", "2", "g", "h"));
        Play("click GiftOpen");
        Assert.Equal(sprite, Find("Item1Icon").GetComponent<Image>().sprite.name);
        Assert.Equal(sprite, Find("Item2Icon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void CoinFieldNotANumberPaysNothing()
    {
        StartGame();
        int coins = SaveController.GetPoints();
        // Item1's coin field, the fourth, is "lots": its link still opens and Awarded shows, but
        // no coins are added.
        Gift().SetData("video<->a<->b<->lots<->c<->https://x<->video<->e<->f<->2<->g<->unityads");
        Play("click GiftOpen", "click Item1");
        Assert.True(Printed("open: https://x"));
        Assert.Equal(coins, SaveController.GetPoints());
        Assert.NotNull(Find("Awarded"));
    }

    [Fact]
    public void QuitDialogHidesOrQuits()
    {
        StartGame();
        Play("click Quit", "click ExitNo");
        Assert.Null(Find("ExitDialog"));
        Play("click Quit");
        Assert.NotNull(Find("ExitDialog"));
        Play("click ExitYes");
        // ExitYes ends the program, so the host both sets Engine.Quit and prints "quit".
        Assert.True(Engine.Quit);
        Assert.True(Printed("quit"));
    }

    [Fact]
    public void MoreGamesPanelListsOpensAndCloses()
    {
        StartGame();
        Play("wait 0.1");
        // One tenth of a second in, the panel lists game1 as City Taxi and has no game3.
        Assert.Equal("City Taxi", Find("game1").transform.Find("Title").GetComponent<Text>().text);
        Assert.Null(Find("game3"));
        Play("click game1");
        Assert.True(Printed(Store + "citytaxi"));
        Play("click MoreClose");
        Assert.Null(Find("MoreGames(Clone)"));
    }

    [Fact]
    public void MoreGamesBannersTurnEveryTwoSecondsWithTheirDot()
    {
        StartGame();
        Play("wait 1.5");
        // The banners are expected to turn each 2 s with their dots: at about 1.5 s banner0 and
        // dot0 show, and one second later dot1 has replaced dot0.
        Assert.NotNull(Find("banner0"));
        Assert.NotNull(Find("dot0"));
        Assert.Null(Find("banner1"));
        Play("wait 1");
        Assert.Null(Find("banner0"));
        Assert.Null(Find("dot0"));
        Assert.NotNull(Find("dot1"));
        Play("click banner1");
        Assert.True(Printed(Store + "citytaxi"));
    }

    [Fact]
    public void PromoShowsTheFirstGameAndItsButtonsWork()
    {
        StartGame();
        VersionController.LoadVersionScene();
        Play("wait 1");
        GameObject promo = Find("Promo");
        Assert.Equal("Truck Driver", Text("Name"));
        // Download opens the shown game's store page, More opens the developer page, and No hides
        // the panel; Close hides it too, and Yes quits.
        Play("click PromoDownload", "click PromoMore", "click PromoNo");
        Assert.True(Printed(Store + "truckdriver"));
        Assert.True(Printed("open: https://play.google.com/store/apps/developer?id=Sample+Studio"));
        Assert.False(promo.activeSelf);
        promo.SetActive(true);
        Play("click PromoClose");
        Assert.False(promo.activeSelf);
        promo.SetActive(true);
        Play("click PromoYes");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void PromoPagesTurnEveryThreeSecondsAndOpenTheShownGame()
    {
        StartLevel(0);
        Play("wait 0.2");
        // Promo pages are expected to turn each 3 s, with the current page's dot gray: Dot1 at
        // first, then Dot2 with City Taxi, then Dot3 with Coach Tour.
        Assert.Equal(Color.gray, Find("Dot1").GetComponent<Image>().color);
        Play("wait 3");
        Assert.Equal("City Taxi", Text("Name"));
        Assert.Equal(Color.gray, Find("Dot2").GetComponent<Image>().color);
        // PromoOpen opens the game shown at the click, City Taxi, and after 3 s more Download
        // opens Coach Tour.
        Play("click PromoOpen", "wait 3");
        Assert.True(Printed(Store + "citytaxi"));
        Assert.Equal("Coach Tour", Text("Name"));
        Assert.Equal(Color.gray, Find("Dot3").GetComponent<Image>().color);
        Play("click PromoDownload");
        Assert.True(Printed(Store + "coachtour"));
    }

    [Fact]
    public void PromoCommentCountKeepsThreeDigitsAfterTheComma()
    {
        StartGame();
        VersionController.LoadVersionScene();
        Play("wait 0.1");
        GameObject promo = Find("Promo");
        promo.SetActive(false);
        Random.seed = 2; // the first count drawn is 4084
        promo.SetActive(true);
        Play("wait 0.2");
        // The pattern wants a thousands comma, so the count 4084 must show as (4,084).
        Assert.Matches(new Regex(@"^\(\d,\d{3}\)$"), Text("Comments"));
    }

    [Fact]
    public void RateAndMoreGameOpenTheStorePages()
    {
        StartGame();
        Play("click Rate", "click MoreGame");
        // Rate opens this game's own store page and MoreGame opens the developer page.
        Assert.True(Printed(Store + "busdriver"));
        Assert.True(Printed("open: https://play.google.com/store/apps/developer?id=Sample+Studio"));
    }

    [Fact]
    public void AdsPlayVideoWithRewardAndShowBanner()
    {
        StartGame();
        int rewards = 0;
        // The reward callback runs within ShowVideoAd, so the count is 1 before the next line.
        CytarenSdk.ShowVideoAd(() => rewards++);
        Assert.Equal(1, rewards);
        Assert.True(Printed("ad: rewardedVideo"));
        CytarenSdk.Instance.ShowBannerAd();
        CytarenSdk.Instance.HideBannerAd();
        CytarenSdk.Instance.LoadBannerAd();
        Assert.True(Printed("ad: banner shown"));
        Assert.True(Printed("ad: banner hidden"));
    }

    [Fact]
    public void PauseShowsAnInterstitialEachTime()
    {
        StartLevel(0);
        Play("click Pause", "click Resume", "click Pause");
        // Each Pause prints one interstitial, so Pause, Resume, Pause gives two lines and leaves
        // Paused open.
        Assert.Equal(2, Engine.Printed.FindAll(l => l == "ad: interstitial").Count);
        Assert.NotNull(Find("Paused"));
    }

    [Fact]
    public void AdResultCallsFinishedThenContinueAndUnreadyZoneCallsNothing()
    {
        string calls = "";
        Advertisement.isInitialized = true;
        CytarenSdk.ShowAd("rewardedVideo", () => calls += "f", () => calls += "s", () => calls += "x", () => calls += "c");
        // With ads initialized, only the first and fourth callbacks run, in that order, giving
        // "fc".
        Assert.Equal("fc", calls);
        Advertisement.isInitialized = false;
        CytarenSdk.ShowAd("rewardedVideo", () => calls += "f", null, null, () => calls += "c");
        // Uninitialized, nothing is called, so calls stays "fc"; the static flag is set back
        // before the assert so a failure cannot leave it false.
        Advertisement.isInitialized = true;
        Assert.Equal("fc", calls);
    }

    [Fact]
    public void VideoCooldownRunsAnHourAndSurvivesARestart()
    {
        StartGame();
        Assert.True(CytarenSdk.IsCoolingDownOver());
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        CytarenSdk.SetLastWatchTime();
        Assert.False(CytarenSdk.IsCoolingDownOver());
        // The cooldown is one hour, so just after a watch the remaining time starts with 59
        // minutes and fifty-some seconds.
        Assert.StartsWith("59:5", CytarenSdk.GetCoolingDownTime());
        // The phone's language changes before the next start.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The watch time was saved under en-US and is read here under de-DE, which writes dates
        // and numbers differently; the cooldown must still be running.
        CytarenSdk.Instance.InitVideoAd();
        Assert.False(CytarenSdk.IsCoolingDownOver());
    }
}

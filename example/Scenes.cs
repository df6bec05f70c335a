// The host's scenes, built in code as the engine would load them: the menu "SelectLevel" and
// "GameScene", with the vehicle, showcase and more-games prefabs. Art is a blank placeholder.
// Objects tagged "Screen" are the panels that `show` lists.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The vehicle prefabs are indexed 0 to 4, so an index given to VersionController.RunningCars
    /// picks the matching vehicle.
    /// </summary>
    static GameObject[] vehicles;
    static GameObject showcase, moreGames;

    public static void Register()
    {
        // Each prefab is built once here, and every later load of the menu reuses the same five
        // vehicles, the showcase and the more-games panel.
        vehicles = Enumerable.Range(0, 5).Select(i => Engine.Prefab(() => Vehicle("Bus" + i))).ToArray();
        showcase = Engine.Prefab(() =>
        {
            // The showcase has one child panel for each of the five vehicles, in the same order as
            // the vehicle prefabs.
            GameObject g = Make("Showcase", null);
            for (int i = 0; i < 5; i++)
                Panel("Bus" + i, g.transform);
            return g;
        });
        moreGames = Engine.Prefab(MoreGamesPanel);
        // Each scene name maps to the builder that creates its objects on load.
        Engine.AddScene("SelectLevel", Menu);
        Engine.AddScene("GameScene", Game);
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        // A null parent leaves the object at the root; it is parented first and then set active or
        // inactive.
        if (parent != null)
            g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject g = Make(name, parent, active);
        // The "Screen" tag is what marks a panel for listing by the show command.
        g.tag = "Screen";
        return g;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Click(string name, Transform parent, UnityAction action, bool active = true)
    {
        GameObject g = Make(name, parent, active);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        // A null action is allowed, so a caller can add a listener that needs the button itself,
        // as the level buttons do.
        if (action != null)
            b.onClick.AddListener(action);
        return b;
    }

    static void Box(GameObject g, Vector3 size, bool trigger)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
    }

    /// <summary>
    /// This makes empty assets known only by a name, used for sprites, textures and sounds.
    /// </summary>
    static T Named<T>(string name) where T : Object, new()
    {
        T o = new T();
        o.name = name;
        return o;
    }

    static void Menu()
    {
        // Kept across scenes; the copies built by a later load of this scene go away.
        CytarenSdk sdk = Make("CytarenSdk", null).AddComponent<CytarenSdk>();
        // The SDK gets the shared more-games prefab, not a copy built for this load.
        sdk.moregameObj = moreGames;
        sdk.curGamePackage = "com.sample.busdriver";
        // The five item ids run "vehicle0" to "vehicle4". ToList gives each of the other two lists
        // its own copy of them.
        sdk.iapItemOriginId = Enumerable.Range(0, 5).Select(i => "vehicle" + i).ToList();
        sdk.iapItemIntegrateId = sdk.iapItemOriginId.ToList();
        sdk.intouchIapItemOriginId = sdk.iapItemOriginId.ToList();

        GameObject quitObj = Make("QuitGameNormal", null);
        QuitGameNormal quit = quitObj.AddComponent<QuitGameNormal>();
        // The exit dialog starts hidden under its QuitGameNormal; ExitYes and ExitNo call the
        // dialog's own methods.
        quit.exitDialog = Panel("ExitDialog", quitObj.transform, false);
        ExitDialog dialog = quit.exitDialog.AddComponent<ExitDialog>();
        Click("ExitYes", quit.exitDialog.transform, dialog.ExitGame);
        Click("ExitNo", quit.exitDialog.transform, dialog.Cancel);

        VersionController version = Make("VersionController", null).AddComponent<VersionController>();
        version.version = VersionController.VersionType.Version_Bus;
        // The bus version gets the five shared vehicle prefabs and the showcase.
        version.RunningCars = vehicles;
        version.ShowCars = showcase;

        GameObject garageObj = Make("Garage", null);
        GarageController garage = garageObj.AddComponent<GarageController>();
        // XuanChe, cheku and ADImage start shown, while ModeSelect and Loading start hidden until
        // the garage shows them.
        garage.XuanChe = Panel("XuanChe", garageObj.transform);
        garage.cheku = Panel("cheku", garageObj.transform);
        garage.ModeSelect = Panel("ModeSelect", garageObj.transform, false);
        garage.ADImage = Panel("ADImage", garageObj.transform);
        garage.Loading = Panel("Loading", garageObj.transform, false);
        garage.Gar_Left = Make("GarageLeft", garageObj.transform).AddComponent<Image>();
        garage.Gar_Right = Make("GarageRight", garageObj.transform).AddComponent<Image>();
        Transform x = garage.XuanChe.transform;
        garage.pointsText = Label("Coins", x);
        garage.priceText = Label("Price", x);
        garage.BuyLabel = Label("BuyLabel", x, "Buy");
        garage.notEnoughMoney = Label("NotEnoughMoney", x, "Not enough coins!");
        // The label is disabled at first, so show leaves it out until the garage enables it.
        garage.notEnoughMoney.enabled = false;
        garage.buyButton = Click("Buy", x, garage.Buy).gameObject;
        Click("Next", x, garage.Next);
        Click("Previous", x, garage.Previous);
        Click("Play", x, garage.Play);
        Click("Free", x, garage.freemode);
        Click("WatchAd", x, garage.WatchAd);
        // Both garage.selected and CytarenSdk.Instance are read when the button is clicked. The
        // click therefore reaches the SDK kept across loads, not a copy that later goes away.
        Click("Pay", x, () => CytarenSdk.Instance.PayFor(garage.selected));
        Transform c = garage.cheku.transform;
        // These three buttons also look up CytarenSdk.Instance at click time, for the same reason
        // as Pay.
        Click("Quit", c, () => CytarenSdk.Instance.OnQuitGame());
        Click("Rate", c, () => CytarenSdk.Instance.RateApp());
        Click("MoreGame", c, () => CytarenSdk.Instance.OpenMoreGame());

        GameObject levelsObj = Panel("LevelSelect", null);
        LevelSelector selector = levelsObj.AddComponent<LevelSelector>();
        // Ten level buttons, Level1 to Level10, each hold a Number label and a Lock child.
        selector.levelButtons = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            // The button is made with no action so the listener can pass the button itself. The
            // loop's b is a new variable on each pass, so each listener passes its own button.
            Button b = Click("Level" + (i + 1), levelsObj.transform, null);
            b.onClick.AddListener(() => selector.LevelClick(b));
            Label("Number", b.transform);
            Make("Lock", b.transform);
            selector.levelButtons[i] = b;
        }
        selector.leftArrow = Click("Left", levelsObj.transform, selector.LeftClick).gameObject;
        selector.rightArrow = Click("Right", levelsObj.transform, selector.RightClick).gameObject;
        // The level selector shares the garage's Loading panel rather than having its own.
        selector.loading = garage.Loading;
        // The level count comes from the same HUDController.TOTAL_LV that Game uses to build the
        // stages.
        selector.TotalLvs = HUDController.TOTAL_LV;

        GameObject giftObj = Make("Gift", null);
        Gift gift = giftObj.AddComponent<Gift>();
        Click("GiftOpen", giftObj.transform, gift.ShowGiftsDialog);
        // Both gift panels start hidden; GiftOpen calls ShowGiftsDialog to bring up the dialog.
        gift.gift_dialog = Panel("GiftDialog", giftObj.transform, false);
        gift.awarded_panel = Panel("Awarded", giftObj.transform, false);
        gift.icon_video = Named<Sprite>("video");
        gift.icon_download = Named<Sprite>("download");
        gift.icon_follow = Named<Sprite>("follow");
        gift.icon_heart = Named<Sprite>("heart");
        Transform d = gift.gift_dialog.transform;
        gift.item1_icon = Make("Item1Icon", d).AddComponent<Image>();
        gift.item1_title = Label("Item1Title", d);
        gift.item1_description = Label("Item1Description", d);
        gift.item1_button = Label("Item1Button", d);
        gift.item2_icon = Make("Item2Icon", d).AddComponent<Image>();
        gift.item2_title = Label("Item2Title", d);
        gift.item2_description = Label("Item2Description", d);
        gift.item2_button = Label("Item2Button", d);
        Click("Item1", d, gift.Item1Click);
        Click("Item2", d, gift.Item2Click);
        Click("GiftVideo", d, gift.PlayVideo);
        Click("GiftClose", d, gift.HideAllDialogs);
        Click("AwardedOk", gift.awarded_panel.transform, gift.HideAwardedDialog);
        // The string holds two gifts of six fields each, separated by "<->", in the same field
        // order for both.
        gift.SetData("video<->Free coins<->Watch a video for 200 coins<->200<->Watch<->unityads<->"
            + "download<->Our next game<->Get it for 300 coins<->300<->Get<->https://play.google.com/store/apps/details?id=com.sample.truckdriver");
    }

    // Instantiated by CytarenSdk: its buttons find their targets when clicked, in the copy.
    static GameObject MoreGamesPanel()
    {
        // This panel is only built as a prefab. The SDK creates the live copy, so the listeners
        // below look up their targets when clicked.
        GameObject panel = Panel("MoreGames", null);
        MoreGames games = panel.AddComponent<MoreGames>();
        string[] names = { "Truck Driver", "City Taxi", "Coach Tour" };
        games.titles = names;
        // Every array is built from names in the same order, so entry i of each one is game i, as
        // MoreGames expects.
        games.des = names.Select(n => n + ": drive it now").ToArray();
        games.urls = names.Select(n => "https://play.google.com/store/apps/details?id=com.sample." + n.Replace(" ", "").ToLower()).ToArray();
        games.icons = names.Select(n => Named<Texture>(n + " icon")).ToArray();
        // The banner arrays are the same array objects as titles, urls and icons, not copies.
        games.banner_titles = names;
        games.banner_urls = games.urls;
        games.banner_icons = games.icons;
        games.big_sprite = names.Select(n => Named<Texture>(n + " picture")).ToArray();
        UISdkMoreGame ui = panel.AddComponent<UISdkMoreGame>();
        // There are four icon slots for three games.
        ui.allIconObj = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            string slot = "game" + i;
            // slot is a new variable on each pass, so each listener finds its own slot by name at
            // click time, in whatever copy is live.
            ui.allIconObj[i] = Click(slot, panel.transform, () => MoreGames.Instance.GetComponent<UISdkMoreGame>().ClickIconURL(GameObject.Find(slot))).gameObject;
            Make("Icon", ui.allIconObj[i].transform).AddComponent<RawImage>();
            Label("Title", ui.allIconObj[i].transform);
            Label("Des", ui.allIconObj[i].transform);
        }
        ui.banners = new GameObject[3];
        ui.dots = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string banner = "banner" + i;
            // Only banner0 and dot0 start active, so the first banner shows first. Its click
            // reaches ClickBannerURL by method name through SendMessage.
            ui.banners[i] = Click(banner, panel.transform, () => MoreGames.Instance.SendMessage("ClickBannerURL", GameObject.Find(banner)), i == 0).gameObject;
            ui.dots[i] = Panel("dot" + i, panel.transform, i == 0);
        }
        Click("MoreClose", panel.transform, () => MoreGames.Instance.GetComponent<UISdkMoreGame>().OnBtnCloseClick());
        return panel;
    }

    static GameObject Vehicle(string name)
    {
        GameObject bus = Make(name, null);
        // The "Player" tag lets the move, tilt and show commands find the vehicle. The checkpoint
        // also counts a pass only for this tag.
        bus.tag = "Player";
        bus.AddComponent<Rigidbody>();
        // The body is a solid box 2.4 wide, 3 high and 8 long.
        Box(bus, new Vector3(2.4f, 3, 8), false);
        CarControl car = bus.AddComponent<CarControl>();
        car.LightBL = Make("LightBL", bus.transform).AddComponent<Light>();
        car.LightBR = Make("LightBR", bus.transform).AddComponent<Light>();
        // Both rear lights start switched off.
        car.LightBL.enabled = car.LightBR.enabled = false;
        bus.AddComponent<CrashDetector>();
        bus.AddComponent<CarCollider>();
        bus.AddComponent<CarSound>().CrashSound = Named<AudioClip>("crash");
        ViewSwitchingControl view = bus.AddComponent<ViewSwitchingControl>();
        // The chase view starts active and the cab view inactive, the same state that
        // SetViewPoint(false) sets.
        view.ThirdPersonCamera = Panel("ChaseCamera", bus.transform);
        view.FirstPersonCamera = Panel("CabCamera", bus.transform, false);
        view.SteeringWheel = Make("CabWheel", bus.transform).transform;
        // The "door" trigger sits at local (1.5, 0, 1), to the side of the body's centre.
        GameObject door = Make("Door", bus.transform);
        door.tag = "door";
        door.transform.localPosition = new Vector3(1.5f, 0, 1);
        Box(door, new Vector3(1, 2, 1.5f), true);
        // A trigger box 3 units up covers the roof with a CargoLostDetector. Its "cargo" child has
        // its own Rigidbody and a solid 1-unit box.
        GameObject roof = Make("Roof", bus.transform);
        roof.transform.localPosition = new Vector3(0, 3, 0);
        Box(roof, new Vector3(2.4f, 1, 8), true);
        roof.AddComponent<CargoLostDetector>();
        GameObject cargo = Make("Cargo", roof.transform);
        cargo.tag = "cargo";
        cargo.transform.localPosition = Vector3.zero;
        cargo.AddComponent<Rigidbody>();
        Box(cargo, Vector3.one, false);
        return bus;
    }

    static void Game()
    {
        GameSelectScene gss = Make("GameSelectScene", null).AddComponent<GameSelectScene>();
        // The three sky materials are known only by name.
        gss.SkyBoxes = new[] { new Material("Default"), new Material("Desert"), new Material("Snow") };
        // One stage is built for each level, with indexes 0 to TOTAL_LV - 1.
        gss.levels = Enumerable.Range(0, HUDController.TOTAL_LV).Select(Stage).ToArray();
        EdyMobileController edy = Make("EdyMobileController", null).AddComponent<EdyMobileController>();
        // The same mobile controller is given to both the scene selector and the HUD.
        gss.edyMobileCtrl = edy;

        GameObject hudCtrl = Make("HUDController", null);
        HUDController hud = hudCtrl.AddComponent<HUDController>();
        hud.edy_mobile_controller = edy;
        hud.hudObj = Panel("HUD", hudCtrl.transform);
        Transform h = hud.hudObj.transform;
        hud.ShowTimeObj = Label("Time", h);
        hud.hp = Make("HP", h).AddComponent<Slider>();
        // The hit-point slider starts full.
        hud.hp.value = 1;
        hud.cameraUI = Make("CameraUI", h).AddComponent<Image>();
        Click("Pause", h, hud.ShowPauseScreen);
        Click("Camera", h, hud.CameraSwitch);
        Click("Reset", h, hud.ResetTruck);
        // Pressing and releasing are separate buttons, so "click Gas" holds the gas down until
        // "click GasOff".
        Click("Gas", h, edy.GasPressed);
        Click("GasOff", h, edy.GasReleased);
        Click("Brake", h, edy.BrakePressed);
        Click("BrakeOff", h, edy.BrakeReleased);
        edy.gearD = Click("GearD", h, edy.GearDClick).gameObject;
        // GearD starts shown and GearR hidden.
        edy.gearR = Click("GearR", h, edy.GearRClick, false).gameObject;
        hud.SteeringWheelOutside = Make("SteeringWheelOutside", h);
        hud.SteeringWheelInside = Make("SteeringWheelInside", h);
        hud.SteeringWheelOutside.AddComponent<Image>();
        hud.SteeringWheelInside.AddComponent<Image>();
        // Both wheel objects carry a SteeringWheel. The steer command turns whichever one
        // FindObjectOfType returns.
        edy.steering_wheel = hud.SteeringWheelOutside.AddComponent<SteeringWheel>();
        edy.steering_wheel_inside = hud.SteeringWheelInside.AddComponent<SteeringWheel>();

        // Every end-of-run screen starts hidden. Of the same-named Restart and MainMenu buttons,
        // only the shown screen's are active, so click reaches those.
        hud.PreCrashScreen = Panel("PreCrash", hudCtrl.transform, false);
        hud.CrashScreen = Panel("Crash", hudCtrl.transform, false);
        hud.GameTimeObj_failed = Label("FailedTime", hud.CrashScreen.transform);
        hud.CrashAnniu = Make("CrashButtons", hud.CrashScreen.transform);
        Click("Restart", hud.CrashAnniu.transform, hud.RestartLevelClick);
        Click("MainMenu", hud.CrashAnniu.transform, hud.MainMenuClick);
        hud.LevelFinishedScreen = Panel("Finished", hudCtrl.transform, false);
        hud.ShowRewardCoin = Label("Reward", hud.LevelFinishedScreen.transform);
        hud.GameTimeObj = Label("GameTime", hud.LevelFinishedScreen.transform);
        hud.LevelFishAnniu = Make("FinishedButtons", hud.LevelFinishedScreen.transform);
        Click("NextLevel", hud.LevelFishAnniu.transform, hud.NextLevelClick);
        Click("Restart", hud.LevelFishAnniu.transform, hud.RestartLevelClick);
        Click("MainMenu", hud.LevelFishAnniu.transform, hud.MainMenuClick);
        hud.GameFinishedScreen = Panel("GameFinished", hudCtrl.transform, false);
        Click("MainMenu", hud.GameFinishedScreen.transform, hud.MainMenuClick);
        hud.PauseScreen = Panel("Paused", hudCtrl.transform, false);
        Click("Resume", hud.PauseScreen.transform, hud.ResumeClick);
        Click("Restart", hud.PauseScreen.transform, hud.RestartLevelClick);
        Click("MainMenu", hud.PauseScreen.transform, hud.MainMenuClick);
        hud.taptostartScreen = Panel("TapToStart", hudCtrl.transform, false);
        Click("Tap", hud.taptostartScreen.transform, hud.TappedToStart);
        hud.taptostartLoadingScreen = Panel("Loading", hudCtrl.transform, false);
        hud.hud_buttons = new GameObject[0];
        hud.PreLevelTime = new List<int>();
        // These are per-level seconds for the two versions. Bus level i gets 60 + 10·i, so index 0
        // gets 60 and index 2 gets 80; the truck values start at 90.
        hud.tongGuanShiJian_Bus = Enumerable.Range(0, HUDController.TOTAL_LV).Select(i => 60f + 10 * i).ToArray();
        hud.tongGuanShiJian_Truck = Enumerable.Range(0, HUDController.TOTAL_LV).Select(i => 90f + 10 * i).ToArray();

        GameObject box = Make("PlayerBox", null);
        box.tag = "PlayerBox";
        // The PlayerBox trigger sits 50 units below the origin.
        box.transform.position = new Vector3(0, -50, 0);
        Box(box, Vector3.one, true);
        Make("Main Camera", null).AddComponent<Camera>().gameObject.tag = "MainCamera";
        GameObject terrain = Make("Terrain", null);
        terrain.tag = "Terrain";
        terrain.transform.position = new Vector3(12, 0, 10);
        // The terrain is a solid 6×4×6 box centred at (12, 0, 10).
        Box(terrain, new Vector3(6, 4, 6), false);

        GameObject promo = Panel("Promo", null);
        UISdkInterstitial ui = promo.AddComponent<UISdkInterstitial>();
        ui.content = Make("Pages", promo.transform).transform;
        // The three page images, Page1 to Page3, sit under the content transform.
        ui.pop_image = Enumerable.Range(1, 3).Select(i => Make("Page" + i, ui.content).AddComponent<RawImage>()).ToArray();
        ui.dot1 = Make("Dot1", promo.transform).AddComponent<Image>();
        ui.dot2 = Make("Dot2", promo.transform).AddComponent<Image>();
        ui.dot3 = Make("Dot3", promo.transform).AddComponent<Image>();
        ui.pop_icon = Make("Icon", promo.transform).AddComponent<RawImage>();
        ui.pop_name = Label("Name", promo.transform);
        ui.pop_pinglun = Label("Comments", promo.transform);
        Click("PromoOpen", promo.transform, ui.OpenBigURL);
        Click("PromoDownload", promo.transform, ui.OnDownloadClick);
        Click("PromoYes", promo.transform, ui.QuitGame_BtnYes);
        Click("PromoNo", promo.transform, ui.QuitGame_BtnNo);
        Click("PromoMore", promo.transform, ui.QuitGame_BtnMoreGame);
        // The close button passes the promo panel itself to OnBtnCloseClick.
        Click("PromoClose", promo.transform, () => ui.OnBtnCloseClick(promo));
    }

    // A level: the car's start, a pick-up and a drop-off stop along the road, and the finish;
    // level 2 has a checkpoint with one light before the finish.
    static GameObject Stage(int index)
    {
        // Each stage starts inactive and is named from 1, so index 0 becomes "Stage1".
        GameObject root = Panel("Stage" + (index + 1), null, false);
        Make("CarStartPostion", root.transform);
        LevelController level = root.AddComponent<LevelController>();
        for (int i = 0; i < 2; i++)
        {
            GameObject stop = Make("BusStop" + (i + 1), root.transform);
            stop.tag = "busStop_2";
            // The stops are triggers at z 20 and 40, placed 20 apart. Each is added to the level's
            // stop list, and each has a passenger standing 2 units to its side.
            stop.transform.position = new Vector3(4, 0, 20 + 20 * i);
            Box(stop, new Vector3(7, 4, 6), true);
            level.busStopList.Add(stop.AddComponent<BusStop>());
            GameObject man = Make("Passenger" + (i + 1), stop.transform);
            man.transform.localPosition = new Vector3(2, 0, 0);
            Box(man, new Vector3(0.5f, 2, 0.5f), false);
            man.AddComponent<PeopleController>();
            man.AddComponent<Animation>();
        }
        // Index 1 is the second level. Its single light goes out on the first pass, after which
        // isAllLightEnd returns true.
        if (index == 1)
        {
            GameObject check = Make("Checkpoint", root.transform);
            check.transform.position = new Vector3(0, 0, 60);
            Box(check, new Vector3(10, 4, 2), true);
            check.AddComponent<CheckpointLogic>().lights = new[] { Make("CheckpointLight", check.transform) };
        }
        GameObject finish = Make("Finish", root.transform);
        // The finish lies at z 70, past both stops and the checkpoint at z 60.
        finish.transform.position = new Vector3(0, 0, 70);
        Box(finish, new Vector3(10, 4, 2), true);
        finish.AddComponent<FinishTrigger>();
        return root;
    }
}

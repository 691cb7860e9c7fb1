using System;
using UnityEngine;
using Xunit;

/// <summary>The settings and the account backup.</summary>
public class ConfigTests : GameTest
{
    /// <summary>
    /// The three on/off pairs. Each is built with a sprite, a button and a collider, because the
    /// checks read spriteName, the button's enabled flag and normalSprite, and the collider's
    /// enabled flag.
    /// </summary>
    static readonly string[] Switches = { "SoundOn", "SoundOff", "WindowDrawOn", "WindowDrawOff", "DereOn", "DereOff" };

    /// <summary>
    /// Holds the UI Root of the level that was loaded last. Game.Error and Game.Shown read this
    /// one, not the root made before Register.
    /// </summary>
    static GameObject uiRoot;
    static ConfigCtrl config;

    /// <summary>
    /// The order matters. Reset runs prefs before SystemCtrl reads the saved values. A UI Root must
    /// exist before Register, which needs one. The callback builds the level's objects when
    /// "Config" loads. The final step runs one frame with those objects in place before any check.
    /// </summary>
    static void OpenConfig(Action prefs = null)
    {
        Game.Reset(prefs);
        uiRoot = Game.UiRoot();
        Game.Register();
        Game.Load("Config", () => {
            uiRoot = Game.UiRoot();
            foreach (string name in Switches) {
                Game.Make(name, typeof(UISprite), typeof(UIButton), typeof(BoxCollider));
            }
            Game.Make("LabelNickname", typeof(UILabel));
            // Adds the Bgm objects, so that "Bgm1" exists for the sound test.
            HomeTests.BgmObjects("Config");
            config = Game.Make<ConfigCtrl>("ConfigCtrl");
        });
        Engine.Step(Game.Dt);
    }

    static string Sprite(string name)
    {
        return Game.Get<UISprite>(name).spriteName;
    }

    [Fact]
    public void Sound_off_stops_the_bgm_and_sound_on_restarts_it()
    {
        OpenConfig();
        AudioSource bgm = Game.Get<AudioSource>("Bgm1");
        Assert.True(bgm.isPlaying);
        Assert.Equal("on_light", Sprite("SoundOn"));

        // Turning sound off saves 1. The pair's sprites then swap, so the pressed side is the one
        // that ends in "_light".
        config.PressSoundOff();
        Assert.Equal(1, SystemCtrl.instance.GetConfigDisableSound());
        Assert.Equal(new[] { "on", "off_light" }, new[] { Sprite("SoundOn"), Sprite("SoundOff") });
        Assert.True(bgm.mute && !bgm.isPlaying);

        config.PressSoundOn();
        // One frame is run after sound on before the checks, whereas the sound-off checks follow
        // the press directly.
        Engine.Step(Game.Dt);
        Assert.Equal(0, SystemCtrl.instance.GetConfigDisableSound());
        Assert.Equal("on_light", Game.Get<UIButton>("SoundOn").normalSprite);
        Assert.True(bgm.isPlaying && !bgm.mute);
    }

    [Fact]
    public void Speech_window_and_dere_switches_save_and_dere_is_disabled_until_unlocked()
    {
        OpenConfig();
        // At default prefs the dere pair is expected to be locked: button and collider off, DereOn
        // drawn at alpha 0.5 and DereOff lit.
        config.PressWindowDrawOff();
        Assert.Equal(1, SystemCtrl.instance.GetWindowDrawDisable());
        Assert.Equal(new[] { "on", "off_light" }, new[] { Sprite("WindowDrawOn"), Sprite("WindowDrawOff") });
        Assert.False(Game.Get<UIButton>("DereOn").enabled || Game.Get<BoxCollider>("DereOff").enabled);
        Assert.Equal(0.5f, Game.Get<UISprite>("DereOn").alpha);
        Assert.Equal("off_light", Sprite("DereOff"));

        // Reopening resets everything, and "dereEnable" = 1 is written before SystemCtrl reads the
        // prefs. That is the unlocked case, in which DereOn is enabled and a press saves 1.
        OpenConfig(() => PlayerPrefs.SetInt("dereEnable", 1));
        Assert.True(Game.Get<UIButton>("DereOn").enabled);
        config.PressDereOn();
        Assert.Equal(1, SystemCtrl.instance.GetConfigDere());
        Assert.Equal("on_light", Sprite("DereOn"));
    }

    /// <summary>
    /// Sets the label text the controller reads, presses change, then waits. The wait ends when the
    /// Collider under the UI Root is hidden again or when an error is shown. The 0.2 s after that
    /// is 2 frames at Dt 0.1.
    /// </summary>
    void ChangeNickname(string name)
    {
        Game.Get<UILabel>("LabelNickname").text = name;
        config.PressNicknameChange();
        // RunUntil returns false after 3000 frames, so a request that never settles fails here
        // rather than hanging.
        Assert.True(Game.RunUntil(() => !Game.Shown(uiRoot, "Collider") || Game.Error(uiRoot) != null));
        Game.Frames(0.2f);
    }

    [Fact]
    public void A_nickname_the_server_accepts_is_saved()
    {
        OpenConfig();
        ChangeNickname("Sensei7");

        Assert.Equal("Sensei7", SystemCtrl.instance.GetConfigNickname());
        Assert.Null(Game.Error(uiRoot));
    }

    [Theory]
    [InlineData("abcdefghi", "ErrorCode:-1\n名前は８文字以内にしてください。")]
    [InlineData("bad name", "ErrorCode:40018\n不正な文字列が入力されています。")]
    public void A_nickname_over_8_characters_or_refused_by_the_server_is_not_saved(string name, string error)
    {
        OpenConfig();
        ChangeNickname(name);

        Assert.Equal(error, Game.Error(uiRoot));
        // The nickname keeps its default value when the change fails.
        Assert.Equal("でふぉると", SystemCtrl.instance.GetConfigNickname());
    }

    [Fact]
    public void Share_review_and_advice_hand_on_to_the_plugins()
    {
        OpenConfig();
        // These three presses print their plugin calls to Console. Game.Reset redirected Console
        // into Game.Log, so these lines are the only trace checked.
        config.PressShare();
        config.PressReview();
        config.PressAdvice();

        Assert.Contains("Share: 「さわたた！」プレイ中！", Game.Log);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=jp.co.solvedex.sawatata&hl=ja", Game.Log);
        Assert.Contains("Ad interstitial shown", Game.Log);
    }

    /// <summary>
    /// Resets nothing, so the caller decides the account state first. The GetPassword panel is
    /// built in the level and handed to the controller, and the tests expect it to be hidden after
    /// the first frame.
    /// </summary>
    static ConfigBackupSaveCtrl SaveLevel()
    {
        ConfigBackupSaveCtrl save = null;
        Game.Load("ConfigBackupSave", () => {
            uiRoot = Game.UiRoot();
            Game.Make("UserID", typeof(UILabel));
            GameObject panel = Game.Make("GetPassword");
            Game.Make(panel, "Password", typeof(UILabel));
            Game.Make(panel, "GetPasswordUserID", typeof(UILabel));
            save = Game.Make<ConfigBackupSaveCtrl>("ConfigBackupSaveCtrl");
            save.uiRootGetPassword = panel;
        });
        Engine.Step(Game.Dt);
        return save;
    }

    [Fact]
    public void Backup_save_shows_the_user_id_and_a_transfer_code_after_a_fresh_login()
    {
        // The player is registered before the level loads, so the user id read here is the one the
        // screen must show.
        Game.Reset();
        Game.UiRoot();
        Game.Register();
        string id = Communicate.instance.GetUserID().ToString();
        ConfigBackupSaveCtrl save = SaveLevel();
        Assert.Equal(id, Game.Get<UILabel>("UserID").text);
        Assert.Null(GameObject.Find("GetPassword"));

        // Enabling the panel goes through the server. The wait lasts until GameObject.Find sees
        // the panel, which it does only once the panel is active.
        save.enableUiRootGetPassword();

        Assert.True(Game.RunUntil(() => GameObject.Find("GetPassword") != null));
        Assert.Equal(id, Game.Get<UILabel>("GetPasswordUserID").text);
        // The transfer code is expected to be 8 characters long and equal to the code Communicate
        // holds.
        Assert.Equal(8, Game.Get<UILabel>("Password").text.Length);
        Assert.Equal(Communicate.instance.GetMoveCode(), Game.Get<UILabel>("Password").text);
    }

    [Fact]
    public void Backup_save_shows_a_login_error_when_the_login_fails()
    {
        // Saves a guid the server never registered and skips Register, so the login the panel
        // starts fails with 40001. The panel then stays hidden.
        Game.Reset(() => PlayerPrefs.SetString("guid", "nobody"));
        ConfigBackupSaveCtrl save = SaveLevel();

        save.enableUiRootGetPassword();

        Assert.True(Game.RunUntil(() => Game.Error(uiRoot) != null));
        Assert.Equal("ErrorCode:40001\nLogin Error", Game.Error(uiRoot));
        Assert.Null(GameObject.Find("GetPassword"));
    }

    /// <summary>
    /// The three result panels of the load screen, kept so that a test can check which one is
    /// active.
    /// </summary>
    static GameObject accept, success, failure;

    /// <summary>An account with intelligence 77, dere, ads off and a transfer code; then a fresh device on the load screen.</summary>
    static ConfigBackupLoadCtrl LoadLevel(out string guid, out string userId, out string code)
    {
        // The first phase builds the account on the server: dere unlocked, ads off, a login with
        // 77 and a transfer code. Guid, user id and code are read before the second reset clears
        // them.
        Game.Reset();
        Game.UiRoot();
        Game.Register();
        SystemCtrl.instance.SetDereEnable(1);
        SystemCtrl.instance.SetDisableAd();
        Game.Run(Communicate.instance.Login(77));
        Game.Run(Communicate.instance.SetMoveCode());
        guid = SystemCtrl.instance.GetGuid();
        userId = Communicate.instance.GetUserID().ToString();
        code = Communicate.instance.GetMoveCode();

        // newServer: false keeps the same GameServer, with the account on it, while the engine,
        // prefs and singletons are wiped, as on a new device.
        Game.Reset(newServer: false);
        ConfigBackupLoadCtrl load = null;
        Game.Load("ConfigBackupLoad", () => {
            uiRoot = Game.UiRoot();
            Game.Make("InputUserID", typeof(UILabel));
            Game.Make("InputPassword", typeof(UILabel));
            load = Game.Make<ConfigBackupLoadCtrl>("ConfigBackupLoadCtrl");
            load.uiRootLoadAccept = accept = Game.Make("LoadAccept");
            load.uiRootLoadSuccess = success = Game.Make("LoadSuccess");
            load.uiRootLoadFailure = failure = Game.Make("LoadFailure");
        });
        Engine.Step(Game.Dt);
        return load;
    }

    static void Enter(string userId, string code)
    {
        Game.Get<UILabel>("InputUserID").text = userId;
        Game.Get<UILabel>("InputPassword").text = code;
    }

    [Fact]
    public void Backup_load_restores_the_account_and_its_purchases_and_a_first_launch_goes_home()
    {
        string guid, userId, code;
        ConfigBackupLoadCtrl load = LoadLevel(out guid, out userId, out code);
        Enter(userId, code);

        // With the right id and code, the wait ends when "Home" loads. The checks expect the old
        // guid, intelligence 77, dere, ads off and the init flag to be restored.
        load.GetGuidRun();

        Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Home"));
        Assert.Equal(guid, SystemCtrl.instance.GetGuid());
        Assert.Equal(77, SystemCtrl.instance.GetIntelligence());
        Assert.Equal(1, SystemCtrl.instance.GetDereEnable());
        Assert.Equal(1, SystemCtrl.instance.GetDisableAd());
        Assert.Equal(1, SystemCtrl.instance.GetInit());
    }

    [Fact]
    public void Backup_load_shows_the_failure_panel_for_a_wrong_code_and_an_error_for_an_empty_field_or_an_id_not_a_number()
    {
        string guid, userId, code;
        ConfigBackupLoadCtrl load = LoadLevel(out guid, out userId, out code);
        // A wrong code is expected to turn on only the failure panel and to keep the new device's
        // own guid.
        load.enableUiRootLoadAccept();
        Enter(userId, "wrong");

        load.GetGuidRun();

        Assert.True(Game.RunUntil(() => failure.activeSelf));
        Assert.False(accept.activeSelf || success.activeSelf);
        Assert.NotEqual(guid, SystemCtrl.instance.GetGuid());

        // A user id that is not a number ("12a") and an empty one are each expected to give the -1
        // error after a single frame, with the Collider still shown, so no reply from the server
        // is awaited.
        foreach (string id in new[] { "12a", string.Empty }) {
            // Game.Error returns the label text whenever Error is active, so the previous message
            // is hidden first. Otherwise a stale message could pass the next check.
            uiRoot.transform.FindChild("Error").gameObject.SetActive(false);
            Enter(id, code);
            load.GetGuidRun();
            Engine.Step(Game.Dt);
            Assert.Equal("ErrorCode:-1\nNo string error.", Game.Error(uiRoot));
            Assert.True(Game.Shown(uiRoot, "Collider"));
        }
    }
}

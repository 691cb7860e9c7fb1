/*
 * Drives the Home level through its scripts. HomeLevel builds every object HomeCtrl and its
 * helpers look up, and OpenHome resets state with optional PlayerPrefs, loads the level and steps
 * once. Tests then tap, drag, press buttons or let time pass, and read SystemCtrl, SoundPlayer,
 * the talk label and which sprites are shown under the UI root. The static fields uiRoot, home and
 * sceneMove are filled inside HomeLevel, so they hold the current level only after OpenHome.
 * BgmObjects and CostumeModels are also called from ScreenTests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The home screen, touching Erika, the menu and the sounds.</summary>
public class HomeTests : GameTest
{
    /// <summary>
    /// Opening the menu shows all of these sprites, and closing it hides all of them.
    /// </summary>
    static readonly string[] Menu = { "MenuBlack", "MenuBase", "MenuExam", "MenuRank", "MenuTest", "MenuCostume", "MenuShop", "MenuConfig", "MenuCharacterSelect", "MenuRest", "MenuClose" };
    /// <summary>
    /// The first four are debug buttons, which are absent once the Home level has started.
    /// </summary>
    static readonly string[] Buttons = { "BtnInit", "BtnUp10", "BtnUp50", "BtnDown10", "BtnMenu", "BtnExam", "BtnTest", "BtnShop" };
    // The centres of the head and the body of the placeholder model, on a 720 x 1280 screen.
    const float X = 360f, HeadY = 880f, BodyY = 380f;

    /// <summary>
    /// Assigned during the level load in HomeLevel; each OpenHome replaces them.
    /// </summary>
    static GameObject uiRoot;
    static HomeCtrl home;
    static SceneMove sceneMove;

    /// <summary>
    /// The Exam level has one source named Bgm and other levels have Bgm1 and Bgm2. playOnAwake is
    /// off, so BgmCtrl decides what plays.
    /// </summary>
    internal static void BgmObjects(string level)
    {
        Game.Make("BgmCtrl", typeof(BgmCtrl));
        foreach (string name in level == "Exam" ? new[] { "Bgm" } : new[] { "Bgm1", "Bgm2" }) {
            AudioSource source = Game.Make(name).AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = (AudioClip)Resources.Load(name);
        }
    }

    /// <summary>What the Home level's scripts look up; Erika's three costumes come last.</summary>
    static void HomeLevel()
    {
        // Sets uiRoot for Shown. The effect and menu sprites are made hidden under it so tests can
        // see them being shown.
        uiRoot = Game.UiRoot();
        home = Game.Make<HomeCtrl>("HomeCtrl");
        home.m_camera = Game.Make<Camera>("Camera");
        home.m_targetPanel = Game.Make("Panel");
        Game.Hidden(uiRoot, "EffFailBase", typeof(UISprite), typeof(TweenPosition), typeof(TweenRotation), typeof(TweenAlpha));
        for (int i = 0; i < 4; i++) {
            Game.Hidden(uiRoot, "EffFailPuzzling" + i, typeof(UISprite), typeof(TweenPosition));
        }
        Game.Hidden(uiRoot, "EffStroke", typeof(UISprite), typeof(TweenPosition), typeof(TweenRotation));
        Game.Hidden(uiRoot, "EffHit", typeof(UISprite), typeof(TweenPosition), typeof(TweenRotation), typeof(TweenScale));
        Game.Hidden(uiRoot, "EffPick", typeof(UISprite), typeof(TweenPosition), typeof(TweenScale));
        foreach (string name in Menu) {
            Game.Hidden(uiRoot, name, typeof(UISprite));
        }
        foreach (string name in new[] { "Talk", "Book", "Judge", "StaminaPoint_1", "StaminaPoint_2", "StaminaPoint_3", "StaminaPoint_4", "StaminaPoint_5" }) {
            Game.Make(name, typeof(UISprite));
        }
        Game.Make("TalkMsg", typeof(UILabel));
        Game.Make("Intelligence", typeof(UILabel));
        Game.Make("EffUpPt", typeof(ParticleSystem));
        // Eight flash sprites and eight particle systems, numbered 0 to 7.
        for (int i = 0; i < 8; i++) {
            Game.Make("EffFlash" + i, typeof(UISprite), typeof(TweenPosition));
            Game.Make("EffFlashPt" + i, typeof(ParticleSystem));
        }
        foreach (string name in Buttons) {
            Game.Make(name, typeof(GUITexture), typeof(HomeButton));
        }
        BgmObjects("Home");
        sceneMove = Game.Make<SceneMove>("SceneMove");
        CostumeModels();
    }

    internal static LAppModelProxy[] CostumeModels()
    {
        // Erika(i + 1) gets sceneNo i, so a Costume pref of 1 selects Erika2.
        LAppModelProxy[] models = new LAppModelProxy[3];
        for (int i = 0; i < 3; i++) {
            models[i] = Game.Make("Erika" + (i + 1), typeof(MeshFilter), typeof(AudioSource), typeof(LAppModelProxy)).GetComponent<LAppModelProxy>();
            models[i].path = "live2d/erika" + (i + 1) + "/erika.model.json";
            models[i].sceneNo = i;
        }
        return models;
    }

    static void OpenHome(Action prefs = null)
    {
        // prefs runs inside Reset, before the load, so its values are what the Home scripts read
        // at start.
        Game.Reset(prefs);
        Game.Load("Home", HomeLevel);
        Engine.Step(Game.Dt);
    }

    static string Talk()
    {
        return Game.Get<UILabel>("TalkMsg").text;
    }

    static bool Shown(string name)
    {
        return Game.Shown(uiRoot, name);
    }

    [Fact]
    public void Home_shows_grade_intelligence_stamina_book_and_Erika_in_the_saved_costume_greeting_with_timed_lines()
    {
        // A first visit: ModelInitCnt is unset, so the a_01 greeting plays and its lines follow on
        // a timer, and ModelInitCnt is 1 afterwards.
        OpenHome(() => {
            PlayerPrefs.SetInt("Judge", 3);
            PlayerPrefs.SetInt("Intelligence", 42);
            PlayerPrefs.SetInt("Costume", 1);
            // The saved 2.5 plus one point for the 61 s since StaminaTime gives 3.5. Three points
            // are full, and the fourth and fifth are drawn at 0.5.
            PlayerPrefs.SetFloat("Stamina", 2.5f);
            PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddSeconds(-61).ToBinary().ToString());
        });

        Assert.Equal("Rank_C", Game.Get<UISprite>("Judge").spriteName);
        Assert.Equal("42", Game.Get<UILabel>("Intelligence").text);
        float[] alphas = Enumerable.Range(1, 5).Select(i => Game.Get<UISprite>("StaminaPoint_" + i).alpha).ToArray();
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0.5f }, alphas);
        Assert.Equal("book_" + (home.GetBook() + 1), Game.Get<UISprite>("Book").spriteName);
        // The debug buttons are gone, only the model of the saved costume stays, and both ad
        // banners are logged.
        Assert.All(new[] { "BtnInit", "BtnUp10", "BtnUp50", "BtnDown10" }, name => Assert.Null(GameObject.Find(name)));
        Assert.Null(GameObject.Find("Erika1"));
        Assert.NotNull(GameObject.Find("Erika2"));
        Assert.Null(GameObject.Find("Erika3"));
        Assert.Contains("Ad banner shown: NendAdBanner\n", Game.Log.Replace("\r", ""));
        Assert.Contains("Ad banner shown: NendAdBannerTop", Game.Log);

        Assert.Equal("a_01", SoundPlayer.instance.GetSeName());
        Game.Frames(1f);
        Assert.StartsWith("ひっ！　なに、なんなの？", Talk());
        Game.Frames(4f);
        Assert.StartsWith("え？　家庭教師", Talk());
        Assert.Equal(1, PlayerPrefs.GetInt("ModelInitCnt"));
    }

    [Fact]
    public void A_later_home_greets_by_dere_and_says_an_idle_line_when_quiet()
    {
        // ModelInitCnt 1 marks a later visit, and configDere 1 selects the a_03 greeting.
        OpenHome(() => {
            PlayerPrefs.SetInt("ModelInitCnt", 1);
            PlayerPrefs.SetInt("configDere", 1);
        });
        Assert.Equal("a_03", SoundPlayer.instance.GetSeName());
        Game.Frames(2f);
        Assert.StartsWith("ああ、来たの", Talk());

        // The greeting plays 60 s; the idle line waits until it is over.
        Game.Frames(59f);
        // At 61 s a_03 is still the current voice; 20 s later the idle voice a_73 and its line
        // have replaced it.
        Assert.Equal("a_03", SoundPlayer.instance.GetSeName());
        Game.Frames(20f);
        Assert.Equal("a_73", SoundPlayer.instance.GetSeName());
        Assert.StartsWith("ねえ、なんとか言いなさいよ", Talk());
    }

    [Fact]
    public void A_head_tap_uses_stamina_and_gains_intelligence_by_the_book_kind_with_a_voice_and_a_new_book()
    {
        OpenHome();
        // The book kind is read before the tap because the tap replaces the book.
        int kind = SystemCtrl.instance.GetBookKind(home.GetBook());

        // A head tap spends one of five stamina points. Kind 0 gains nothing and shows the fail
        // effect, other kinds gain one point with the rising particles, and in each case the voice
        // is one of three.
        Game.Tap(X, HeadY);

        Assert.Equal(4f, SystemCtrl.instance.GetStamina(), 1);
        Assert.Equal(kind == 0 ? 0 : 1, SystemCtrl.instance.GetIntelligence());
        Assert.True(kind == 0 ? Shown("EffFailBase") : Game.Get<ParticleSystem>("EffUpPt").isPlaying);
        Assert.True(Shown("EffHit"));
        string[] voices = kind == 0 ? new[] { "a_19", "a_24", "a_29" } : new[] { "a_34", "a_39", "a_44" };
        Assert.Contains(SoundPlayer.instance.GetSeName(), voices);
        Assert.Equal("book_" + (home.GetBook() + 1), Game.Get<UISprite>("Book").spriteName);
    }

    [Fact]
    public void A_head_flick_uses_stamina_the_other_way_round()
    {
        OpenHome();
        int kind = SystemCtrl.instance.GetBookKind(home.GetBook());

        // A 200 px drag to the right from the head counts as a flick. It also costs a point, but
        // now kind 0 gains and the other kinds fail.
        Game.Drag(X, HeadY, X + 200f, HeadY);

        Assert.Equal(4f, SystemCtrl.instance.GetStamina(), 1);
        Assert.Equal(kind == 0 ? 1 : 0, SystemCtrl.instance.GetIntelligence());
        Assert.True(Shown("EffStroke"));
        Assert.Equal(kind != 0, Shown("EffFailBase"));
        string[] voices = kind == 0 ? new[] { "a_04", "a_09", "a_14" } : new[] { "a_49", "a_54", "a_59" };
        Assert.Contains(SoundPlayer.instance.GetSeName(), voices);
    }

    [Fact]
    public void A_body_tap_shows_the_fail_and_pick_effects_and_a_voice_by_the_grade_without_stamina()
    {
        // Judge 2 selects voice a_65, and a body tap costs no stamina.
        OpenHome(() => PlayerPrefs.SetInt("Judge", 2));

        Game.Tap(X, BodyY);

        Assert.Equal(5f, SystemCtrl.instance.GetStamina(), 1);
        Assert.True(Shown("EffFailBase") && Shown("EffPick"));
        Assert.Equal("a_65", SoundPlayer.instance.GetSeName());
        Game.Frames(1f);
        Assert.StartsWith("きゃあっ", Talk());
    }

    [Fact]
    public void A_head_tap_or_flick_outside_home_does_nothing()
    {
        // In the Costume level the same touches leave stamina at 5, so the Home level alone reacts
        // to them.
        Game.Reset();
        Game.Load("Costume", () => CostumeModels());
        Engine.Step(Game.Dt);

        Game.Tap(X, HeadY);
        Game.Drag(X, HeadY, X + 200f, HeadY);

        Assert.Equal(5f, SystemCtrl.instance.GetStamina(), 1);
    }

    [Fact]
    public void Without_stamina_a_tap_gains_nothing_and_stamina_comes_back_a_point_a_minute_up_to_five()
    {
        // 0.2 is below the cost of 1, so ConsumeStamina refuses and changes neither stamina nor
        // intelligence.
        OpenHome(() => {
            PlayerPrefs.SetFloat("Stamina", 0.2f);
            PlayerPrefs.SetString("StaminaTime", DateTime.Now.ToBinary().ToString());
        });
        bool used = SystemCtrl.instance.ConsumeStamina(1);

        Assert.False(used);
        Assert.Equal(0, SystemCtrl.instance.GetIntelligence());
        Assert.Equal(0.2f, SystemCtrl.instance.GetStamina(), 1);

        // 4.5 plus ten minutes at a point a minute would be 14.5, but GetStamina reports the cap
        // of 5.
        OpenHome(() => {
            PlayerPrefs.SetFloat("Stamina", 4.5f);
            PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddMinutes(-10).ToBinary().ToString());
        });
        Assert.Equal(5f, SystemCtrl.instance.GetStamina());
    }

    [Fact]
    public void Taps_on_Erika_are_refused_while_the_menu_is_open_and_the_menu_closes()
    {
        OpenHome();
        // While the menu is open, a head tap spends nothing and the shop button does not leave
        // Home.
        GameObject.Find("BtnMenu").SendMessage("OnMouseDown");
        Assert.All(Menu, name => Assert.True(Shown(name)));

        Game.Tap(X, HeadY);
        Assert.Equal(5f, SystemCtrl.instance.GetStamina(), 1);
        GameObject.Find("BtnShop").SendMessage("OnMouseDown");
        Engine.Step(Game.Dt);
        Assert.Equal("Home", Application.loadedLevelName);

        // Closing the menu hides every menu sprite again and keeps BtnMenu.
        sceneMove.pressMenuClose();
        Assert.All(Menu, name => Assert.False(Shown(name)));
        Assert.NotNull(GameObject.Find("BtnMenu"));
    }

    [Theory]
    [InlineData("BtnExam", "Exam", true)]
    [InlineData("BtnShop", "Shop", false)]
    public void Home_buttons_load_their_level_and_the_exam_and_test_stop_the_bgm(string button, string level, bool stopsBgm)
    {
        OpenHome();
        AudioSource bgm = Game.Get<AudioSource>("Bgm1");
        Assert.True(bgm.isPlaying);

        // Exam stops Bgm1 at once. The level itself changes only on the following step.
        GameObject.Find(button).SendMessage("OnMouseDown");

        Assert.Equal(stopsBgm, !bgm.isPlaying);
        Engine.Step(Game.Dt);
        Assert.Equal(level, Application.loadedLevelName);
    }

    [Fact]
    public void Debug_buttons_change_intelligence_or_clear_the_prefs()
    {
        // Made outside Home, so the debug buttons survive: 20 + 10 + 50 − 10 = 70. BtnInit runs
        // last and clears the saved prefs, while SystemCtrl still reports 70.
        Game.Reset(() => PlayerPrefs.SetInt("Intelligence", 20));
        foreach (string name in new[] { "BtnUp10", "BtnUp50", "BtnDown10", "BtnInit" }) {
            Game.Make(name, typeof(GUITexture), typeof(HomeButton)).SendMessage("OnMouseDown");
        }

        Assert.Equal(70, SystemCtrl.instance.GetIntelligence());
        Assert.Equal(0, PlayerPrefs.GetInt("Intelligence"));
    }

    [Fact]
    public void Only_registered_keys_play_and_nothing_plays_with_the_sound_off()
    {
        // Keys missing from the player's table return false, and with sound disabled even a listed
        // key returns false.
        Game.Reset();
        Assert.True(SoundPlayer.instance.playSE("se_cl02_12"));
        Assert.True(SoundPlayer.instance.playSE("se_cl02_20"));
        Assert.True(SoundPlayer.instance.playSE("a_89"));
        Assert.False(SoundPlayer.instance.playSE("se_cl02_13"));
        Assert.False(SoundPlayer.instance.playSE("a_90"));

        SystemCtrl.instance.SetConfigDisableSound(1);
        Assert.False(SoundPlayer.instance.playSE("se_cl02_03"));
    }

    [Fact]
    public void In_home_a_voice_sets_Erikas_line_and_replaces_the_last_voice_until_stopped()
    {
        // A second voice replaces the first; a second later the talk label holds the second
        // voice's line, and stopSE ends playback.
        OpenHome(() => PlayerPrefs.SetInt("WindowDrawDisable", 0));
        SoundPlayer.instance.playSE("a_05");
        Assert.Equal("a_05", SoundPlayer.instance.GetSeName());
        SoundPlayer.instance.playSE("a_06");
        Game.Frames(1f);

        Assert.Equal("a_06", SoundPlayer.instance.GetSeName());
        Assert.True(SoundPlayer.instance.isPlaying());
        Assert.StartsWith("それって褒めてるつもりなの？", Talk());
        SoundPlayer.instance.stopSE();
        Assert.False(SoundPlayer.instance.isPlaying());
    }

    [Fact]
    public void With_the_speech_window_off_lines_are_cleared_and_the_balloon_hidden()
    {
        // WindowDrawDisable 1 clears the line and hides the balloon by setting its alpha to 0.
        OpenHome(() => PlayerPrefs.SetInt("WindowDrawDisable", 1));
        Game.Frames(1f);

        Assert.Equal(string.Empty, Talk());
        Assert.Equal(0f, Game.Get<UISprite>("Talk").alpha);
    }

    [Fact]
    public void Bgm_plays_Bgm1_then_Bgm2_in_home_stops_and_stays_off_with_the_sound_off()
    {
        // Both sources report playing at start, yet Bgm2's time stays 0 through 30 s. By 70 s Bgm1
        // has stopped and Bgm2 is advancing.
        OpenHome();
        AudioSource bgm1 = Game.Get<AudioSource>("Bgm1");
        AudioSource bgm2 = Game.Get<AudioSource>("Bgm2");
        Assert.True(bgm1.isPlaying && bgm2.isPlaying);
        Game.Frames(30f);
        Assert.Equal(0f, bgm2.time);
        Game.Frames(40f);
        Assert.False(bgm1.isPlaying);
        Assert.True(bgm2.time > 0f);

        BgmCtrl ctrl = Game.Get<BgmCtrl>("BgmCtrl");
        // BgmStop both mutes and stops. With sound disabled, BgmStart starts nothing.
        ctrl.BgmStop();
        Assert.True(bgm2.mute && !bgm2.isPlaying);
        SystemCtrl.instance.SetConfigDisableSound(1);
        ctrl.BgmStart();
        Assert.False(bgm1.isPlaying);

        // In Exam the single Bgm source plays.
        Game.Reset();
        Game.Load("Exam", () => BgmObjects("Exam"));
        Engine.Step(Game.Dt);
        Assert.True(Game.Get<AudioSource>("Bgm").isPlaying);
    }
}

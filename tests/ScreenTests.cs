/*
 * Tests the graduation test, ranking, costume, select and shop levels, each built inside Game.Load
 * with the objects its controller looks up. TestLevel, ShopLevel and OpenShop return the
 * controller so tests can call its cut or buy methods directly. They also set the static uiRoot
 * that Shown reads, so Shown applies to the level last opened by one of them. Results are read
 * from shown sprites, SystemCtrl values, PlayerPrefs, goals held by Game.Server and the failure
 * count in Game.Log.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The graduation test, ranking, costume, select and shop screens.</summary>
public class ScreenTests : GameTest
{
    /// <summary>
    /// Every cut sprite TestCtrl switches, all made hidden so each cut's change can be seen.
    /// </summary>
    static readonly string[] Pictures = { "ErikaLookup1", "ErikaLookup2", "ErikaLookup3", "ErikaLookup4", "ErikaLookup5_Lose", "ErikaLookup5_Win", "ErikaLookup5_Win_1", "ErikaLookup5_Win_2", "ErikaLookup5_Win_3", "ErikaLookdown", "ErikaLose", "Paper", "Plate1_1", "Plate1_2", "Plate2", "PlateWin", "PlateLose", "Win", "Petal0", "Petal1", "Petal2", "Petal3", "Petal4", "Lose", "Black", "WhiteCurtain" };

    static GameObject uiRoot;

    static bool Shown(string name)
    {
        return Game.Shown(uiRoot, name);
    }

    static TestCtrl TestLevel(int judge)
    {
        // Register is called before the load, and uiRoot is taken again inside it, so Shown looks
        // under the Test level's root.
        Game.Reset(() => PlayerPrefs.SetInt("Judge", judge));
        uiRoot = Game.UiRoot();
        Game.Register();
        TestCtrl test = null;
        Game.Load("Test", () => {
            uiRoot = Game.UiRoot();
            foreach (string name in Pictures) {
                Game.Hidden(uiRoot, name, typeof(UISprite));
            }
            Game.Make("Camera", typeof(TweenPosition));
            for (int i = 1; i <= 4; i++) {
                Game.Make("Call" + i, typeof(TweenScale));
            }
            test = Game.Make<TestCtrl>("TestCtrl");
        });
        Engine.Step(Game.Dt);
        return test;
    }

    [Fact]
    public void Graduation_test_shakes_then_shows_the_cuts_in_order_and_a_lost_test_a_petal_a_judge_point()
    {
        // Each of four shakes enables the camera tween, and 0.2 s brings the camera back to zero.
        // After the fourth shake Call1 scales in, is gone a second later and ErikaLookdown is
        // shown.
        TestCtrl test = TestLevel(3);
        for (int i = 0; i < 4; i++) {
            test.Shake();
            Assert.True(Game.Get<TweenPosition>("Camera").enabled);
            Game.Frames(0.2f);
            Assert.Equal(Vector3.zero, GameObject.Find("Camera").transform.localPosition);
        }
        Assert.True(Game.Get<TweenScale>("Call1").enabled);
        Game.Frames(1f);
        Assert.Null(GameObject.Find("Call1"));
        Assert.True(Shown("ErikaLookdown"));

        // Each cut method is paired with the sprite it must show, and every call must also hide
        // the previous cut's sprite.
        Action[] cuts = { test.ToCut3, test.ToCut4, test.ToCut5, test.ToCut6, test.ToCut7, test.ToCut8, test.ToCut9, test.ToCut10, test.ToCut11, test.ToCut12_1_Lose, test.ToCut12_2_Lose };
        string[] shown = { "Paper", "ErikaLookup1", "Plate1_1", "ErikaLookup2", "Plate1_2", "ErikaLookup3", "Plate2", "ErikaLookup4", "PlateLose", "ErikaLookup5_Lose", "ErikaLose" };
        string previous = "ErikaLookdown";
        for (int i = 0; i < cuts.Length; i++) {
            cuts[i]();
            Assert.True(Shown(shown[i]));
            Assert.False(Shown(previous));
            previous = shown[i];
        }
        test.ToCut13_Lose();
        Assert.True(Shown("Lose") && Shown("Black"));
        // Judge 3 shows three of the five petals, and a lost test reports no goal for the player.
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(0, 5).Select(i => Shown("Petal" + i)).ToArray());
        Assert.False(Game.Server.HasGoal(SystemCtrl.instance.GetGuid()));

        // MoveHome after the test loads Title, not Home.
        test.MoveHome();
        Engine.Step(Game.Dt);
        Assert.Equal("Title", Application.loadedLevelName);
    }

    [Fact]
    public void A_passed_graduation_test_reports_the_goal_and_shows_the_win_with_five_petals()
    {
        // With judge 5 the goal reaches the server while frames run, before any cut is called.
        TestCtrl test = TestLevel(5);
        Assert.True(Game.RunUntil(() => Game.Server.HasGoal(SystemCtrl.instance.GetGuid())));

        test.ToCut11();
        Assert.True(Shown("PlateWin"));
        test.ToCut12_1_Win();
        // The win path shows several lookup sprites together, then the white curtain, then all
        // five petals.
        Assert.True(Shown("ErikaLookup5_Win_1") && Shown("ErikaLookup5_Win_3"));
        test.ToCut12_2_Win();
        Assert.True(Shown("WhiteCurtain"));
        test.ToCut13_Win();
        Assert.True(Shown("Win") && Enumerable.Range(0, 5).All(i => Shown("Petal" + i)));
    }

    [Fact]
    public void Ranking_lists_20_rows_with_backgrounds_by_rank_and_dashes_for_empty_places()
    {
        Game.Reset();
        Game.UiRoot();
        // Three rivals are posted out of order; the list must sort them as 300, 200, 100.
        foreach (ulong score in new ulong[] { 200, 300, 100 }) {
            Game.Rival(score);
        }
        Game.Register();
        GameObject scroll = null;
        Game.Load("Ranking", () => {
            Game.UiRoot();
            Game.Make("Camera", typeof(Camera));
            scroll = Game.Make("Scroll View", typeof(UIScrollView));
            RankingCtrl ranking = Game.Make<RankingCtrl>("RankingCtrl");
            ranking.PrefabRankBg1 = Game.Prefab("RankBg1", typeof(UISprite), typeof(UIDragScrollView));
            ranking.PrefabRankBg2 = Game.Prefab("RankBg2", typeof(UISprite), typeof(UIDragScrollView));
            ranking.PrefabRankBg3 = Game.Prefab("RankBg3", typeof(UISprite), typeof(UIDragScrollView));
            ranking.PrefabRankBg4 = Game.Prefab("RankBg4", typeof(UISprite), typeof(UIDragScrollView));
            ranking.PrefabRankFontZero = Game.Prefab("RankFontZero", typeof(UILabel));
            ranking.PrefabRankLabel = Game.Prefab("RankLabel", typeof(UILabel));
            ranking.PrefabRankStrSprite = Game.Prefab("RankStrSprite", typeof(UISprite), typeof(UIDragScrollView));
        });

        // The scroll view ends with 100 children in blocks of 20 rows. Children 0 to 19 are
        // backgrounds, and 40, 60 and 80 start the rank, name and score labels. Ranks 1 to 3 each
        // get their own background and the other 17 share RankBg4. Places without an entry read -.
        Assert.True(Game.RunUntil(() => scroll.transform.childCount == 100));
        Transform[] rows = Enumerable.Range(0, 100).Select(i => scroll.transform.GetChild(i)).ToArray();
        Assert.Equal(new[] { "RankBg1(Clone)", "RankBg2(Clone)", "RankBg3(Clone)", "RankBg4(Clone)" }, rows.Take(4).Select(r => r.name));
        Assert.Equal(17, rows.Take(20).Count(r => r.name == "RankBg4(Clone)"));
        string[] texts = rows.Skip(40).Select(r => r.GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "1", "2", "3", "-" }, texts.Take(4));
        Assert.Equal(new[] { "でふぉると先生", "でふぉると先生", "でふぉると先生", "-" }, texts.Skip(20).Take(4));
        Assert.Equal(new[] { "300", "200", "100", "-" }, texts.Skip(40).Take(4));
        // The 20th place is still empty, and the Collider object is not shown once the list is
        // built.
        Assert.Equal("-", texts[59]);
        Assert.False(Game.Shown(GameObject.Find("UI Root"), "Collider"));
    }

    [Fact]
    public void Costume_locks_unowned_costumes_and_choosing_one_saves_it_and_shows_its_model()
    {
        // Only Costume2 is owned, and with no Costume pref the first model is the active one.
        Game.Reset(() => PlayerPrefs.SetInt("Costume2", 1));
        LAppModelProxy[] models = null;
        Game.Load("Costume", () => {
            foreach (string name in new[] { "Costume2", "Costume3" }) {
                Game.Make(name, typeof(UIButton), typeof(UISprite));
                Game.Make(name + "Close", typeof(UISprite));
            }
            models = HomeTests.CostumeModels();
            Game.Make("CostumeCtrl", typeof(CostumeCtrl));
        });
        Engine.Step(Game.Dt);

        Assert.True(Game.Get<UIButton>("Costume2").enabled);
        Assert.Null(GameObject.Find("Costume2Close"));
        Assert.False(Game.Get<UIButton>("Costume3").enabled);
        // A locked costume has its button off, alpha 0.5 and its Close overlay kept. The owned one
        // loses its overlay.
        Assert.Equal(0.5f, Game.Get<UISprite>("Costume3").alpha);
        Assert.NotNull(GameObject.Find("Costume3Close"));
        Assert.Equal(new[] { true, false, false }, models.Select(m => m.gameObject.activeSelf));

        // setCostume2 saves 1, the index of the second costume, and switches to the second model.
        Game.Get<CostumeCtrl>("CostumeCtrl").setCostume2();

        Assert.Equal(1, PlayerPrefs.GetInt("Costume"));
        Assert.Equal(new[] { false, true, false }, models.Select(m => m.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(4, "Rank_B")]
    [InlineData(0, "Rank_F")]
    public void Select_shows_the_rank_sprite_and_intelligence(int judge, string sprite)
    {
        // Judge 4 shows Rank_B and judge 0 shows Rank_F. Intelligence is shown as plain text.
        Game.Reset(() => {
            PlayerPrefs.SetInt("Judge", judge);
            PlayerPrefs.SetInt("Intelligence", 123);
        });
        Game.Make("Judge", typeof(UISprite));
        Game.Make("Intelligence", typeof(UILabel));
        Game.Make("SelectCtrl", typeof(SelectCtrl));
        Engine.Step(Game.Dt);

        Assert.Equal(sprite, Game.Get<UISprite>("Judge").spriteName);
        Assert.Equal("123", Game.Get<UILabel>("Intelligence").text);
    }

    /// <summary>
    /// ShopLevel resets state and prefs first. OpenShop alone reloads the shop and keeps them,
    /// which the reopen check needs.
    /// </summary>
    static Shop ShopLevel(Action prefs = null)
    {
        Game.Reset(prefs);
        return OpenShop();
    }

    static Shop OpenShop()
    {
        Shop shop = null;
        Game.Load("Shop", () => {
            uiRoot = Game.UiRoot();
            Game.Make("SceneMove", typeof(SceneMove));
            foreach (string name in new[] { "BuyDere", "BuyAdOff" }) {
                Game.Make(name, typeof(UIButton), typeof(BoxCollider), typeof(UISprite));
            }
            shop = Game.Make<Shop>("Shop");
        });
        Engine.Step(Game.Dt);
        return shop;
    }

    /// <summary>
    /// Split yields one more piece than there are matches, so this counts purchaseFailed entries in
    /// the log.
    /// </summary>
    static int Failures()
    {
        return Game.Log.Split("purchaseFailed").Length - 1;
    }

    /// <summary>
    /// Owned means the button and the collider are both disabled and the alpha is 0.5; all three
    /// must hold.
    /// </summary>
    static bool Owned(string button)
    {
        return !Game.Get<UIButton>(button).enabled && !Game.Get<BoxCollider>(button).enabled && Game.Get<UISprite>(button).alpha == 0.5f;
    }

    [Fact]
    public void Shop_refuses_taps_for_1_s_and_an_unpaid_purchase_changes_nothing()
    {
        // A tap in the first second is ignored. Later, a tap right after another is ignored too,
        // so three taps after waiting log only two failures.
        Shop shop = ShopLevel();
        shop.BuyIntelligence10();
        Assert.Equal(0, Failures());

        Game.Frames(1f);
        shop.BuyIntelligence10();
        Assert.Equal(1, Failures());
        shop.BuyIntelligence25();
        Assert.Equal(1, Failures());
        Game.Frames(1f);
        shop.BuyDisableAd();
        Assert.Equal(2, Failures());

        // Unpaid purchases leave intelligence and the ad flag at zero, and neither the Collider
        // nor the Dialog stays shown.
        Game.Frames(0.2f);
        Assert.Equal(0, SystemCtrl.instance.GetIntelligence());
        Assert.Equal(0, SystemCtrl.instance.GetDisableAd());
        Assert.False(Shown("Collider") || Shown("Dialog"));
    }

    [Fact]
    public void A_paid_purchase_applies_its_item_with_a_thank_you_and_owned_items_are_disabled()
    {
        Shop shop = ShopLevel();
        // markPaid makes these two products succeed, and the one-second wait passes the tap guard.
        GoogleIAB.markPaid("intelligence_40");
        GoogleIAB.markPaid("open_dere");
        Game.Frames(1f);

        shop.BuyIntelligence40();
        Game.Frames(0.1f);
        Assert.Equal(40, SystemCtrl.instance.GetIntelligence());
        // The thank-you text for the 40 points is in DialogLabel under the Dialog, and the
        // Collider is not shown.
        Assert.StartsWith("ご購入ありがとうございます。\n学力が40アップしました！", Game.Child<UILabel>(uiRoot.transform.FindChild("Dialog").gameObject, "DialogLabel").text);
        Assert.False(Shown("Collider"));

        // Another second passes the guard again. Buying dere sets both the enable flag and the
        // config flag and marks only its own button as owned.
        Game.Frames(1f);
        shop.BuyOpenKeyDere();
        Game.Frames(0.1f);
        Assert.Equal(1, SystemCtrl.instance.GetDereEnable());
        Assert.Equal(1, SystemCtrl.instance.GetConfigDere());
        Assert.True(Owned("BuyDere"));
        Assert.False(Owned("BuyAdOff"));

        // Reopening the shop applies the owned dere unlock no more: dere stays off, no thank-you.
        SystemCtrl.instance.SetConfigDere(0);
        OpenShop();
        Game.Frames(0.1f);
        Assert.Equal(0, SystemCtrl.instance.GetConfigDere());
        Assert.False(Shown("Dialog"));
        Assert.True(Owned("BuyDere"));

        // A saved disableAd marks the ad-off item as owned when the shop opens, while dere,
        // cleared by the reset, is not owned.
        ShopLevel(() => PlayerPrefs.SetInt("disableAd", 1));
        Assert.True(Owned("BuyAdOff"));
        Assert.False(Owned("BuyDere"));
    }
}

/*
 * Tests for the exam mini-game, run frame by frame. ExamLevel builds the objects the scripts look
 * up, with result, pause and rank pieces hidden, and sets up an EnemyGenerator with enemy prefabs
 * made here. StartExam resets prefs, optionally puts data on the server, registers, loads "Exam"
 * and runs 2.2 s. Kill taps a living female and waits until she dies and the score label changes,
 * and Finish waits for the result screen and Erika's shutdown. The static uiRoot, exam and
 * generator are set by ExamLevel on each load, so a reload replaces them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The exam mini-game and its result.</summary>
public class ExamTests : GameTest
{
    /// <summary>
    /// These are made inactive under UI Root, because the scripts switch them on later. Shown reads
    /// activeSelf through uiRoot.
    /// </summary>
    static readonly string[] Sprites = { "CostumeBg", "CostumeGet", "black", "Result_Black", "Result", "ResultIntelligenceUp", "ResultJudge", "ResultMaxScoreLabel", "PauseBase", "PauseContinue", "PauseMoveHome", "MessageRankIn", "MessageRankUp", "MessageRankCurrent" };
    static readonly string[] Labels = { "ResultIntelligenceValue", "ResultScore", "ResultMaxScore", "MessageRankInLabel", "MessageRankUpLabel", "MessageRankCurrentLabel", "MessageRankCurrentScore" };

    static GameObject uiRoot;
    static ExamCtrl exam;
    static EnemyGenerator generator;

    /// <summary>
    /// Each prefab gets the given hp and score and the same movement settings. Female and male die
    /// from hp 1, and the boss has hp 3.
    /// </summary>
    static GameObject Enemy(string name, int hp, ulong score)
    {
        GameObject prefab = Game.Prefab(name, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(TweenPosition), typeof(EnemyCtrl));
        EnemyCtrl enemy = prefab.GetComponent<EnemyCtrl>();
        enemy.hp = hp;
        enemy.score = score;
        enemy.moveSpeed = 5f;
        enemy.moveAfterWaitSec = 1f;
        return prefab;
    }

    static void ExamLevel()
    {
        uiRoot = Game.UiRoot();
        foreach (string name in Sprites) {
            Game.Hidden(uiRoot, name, typeof(UISprite));
        }
        foreach (string name in Labels) {
            Game.Hidden(uiRoot, name, typeof(UILabel));
        }
        exam = Game.Make<ExamCtrl>("ExamCtrl");
        Game.Make("Camera", typeof(Camera));
        Game.Make("Pause", typeof(BoxCollider));
        Game.Make("Score", typeof(UILabel));
        Game.Make("Time", typeof(UILabel));
        Game.Make("Erika_Shadow1", typeof(UISprite));
        Game.Make("Bg_L");
        Game.Make("Bg_R");
        generator = Game.Make<EnemyGenerator>("EnemyGenerator");
        generator.player = Game.Prefab("Erika", typeof(UISprite), typeof(ErikaCtrl));
        generator.enemyFemale = Enemy("Enemy_Female", 1, 5);
        generator.enemyMale = Enemy("Enemy_Male", 1, 10);
        generator.enemyBoss = Enemy("Enemy_Boss", 3, 20);
        generator.enemyScore = Game.Prefab("EnemyScore", typeof(UILabel), typeof(TweenPosition), typeof(TweenScale), typeof(ExamEnemyScore));
        // Spawn intervals in seconds for female, male and boss.
        generator.intervalFemale = 3f;
        generator.intervalMale = 5f;
        generator.intervalBoss = 10f;
    }

    /// <summary>A registered player in the exam, its desks slid away; <paramref name="server"/> runs before, while no clock does.</summary>
    static void StartExam(Action prefs, Action server = null)
    {
        Game.Reset(prefs);
        Game.UiRoot();
        if (server != null) {
            server();
        }
        Game.Register();
        Game.Load("Exam", ExamLevel);
        Game.Frames(2.2f);
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects and the prefabs. Matching "(Clone)" drops
    /// the prefab named "Enemy_Female" itself, and hp &gt; 0 drops the dead.
    /// </summary>
    static EnemyCtrl[] Enemies(string kind)
    {
        return Resources.FindObjectsOfTypeAll(typeof(EnemyCtrl)).Cast<EnemyCtrl>()
            .Where(e => e.gameObject.activeInHierarchy && e.hp > 0 && e.name == "Enemy_" + kind + "(Clone)").ToArray();
    }

    static string Score()
    {
        return Game.Get<UILabel>("Score").text;
    }

    /// <summary>Taps a living female (once she has started) and waits until Erika has taken her.</summary>
    static void Kill()
    {
        // Waits for a spawned female and for Erika in StateWait. One more frame then runs before
        // the tap.
        Assert.True(Game.RunUntil(() => Enemies("Female").Length > 0 && Game.Get<ErikaCtrl>("Erika").GetState() == ErikaCtrl.StateWait));
        Engine.Step(Game.Dt);
        string before = Score();
        EnemyCtrl target = Enemies("Female")[0];
        // SendMessage("OnClick") stands in for the tap on the enemy.
        target.gameObject.SendMessage("OnClick");
        // The score label is checked as well as hp, because the kill and the score change need not
        // land in the same frame.
        Assert.True(Game.RunUntil(() => target.hp <= 0 && Score() != before));
    }

    static bool Shown(string name)
    {
        return Game.Shown(uiRoot, name);
    }

    static void Finish()
    {
        // 2000 frames at Dt 0.1 is 200 s of game time, enough for the 60 s exam plus the result
        // screen.
        Assert.True(Game.RunUntil(() => Shown("Result"), 2000));
        Assert.True(Game.RunUntil(() => Game.Get<ErikaCtrl>("Erika").GetShutdown()));
    }

    [Fact]
    public void Exam_play_spawns_enemies_scores_a_smash_pauses_and_sends_the_score_after_60_s()
    {
        // StartExam's steps are done by hand here so the desks can be checked mid-slide. At 0.5 s
        // Bg_L is past x -20, and at 2.2 s both desks are gone.
        Game.Reset(() => PlayerPrefs.SetInt("Intelligence", 100));
        Game.UiRoot();
        Game.Register();
        Game.Load("Exam", ExamLevel);
        Game.Frames(0.5f);
        Assert.True(GameObject.Find("Bg_L").transform.localPosition.x < -20f);
        Game.Frames(1.7f);
        Assert.Null(GameObject.Find("Bg_L"));
        Assert.Null(GameObject.Find("Bg_R"));

        Game.Frames(3f);
        Assert.Single(Enemies("Female"));
        Vector3 start = Enemies("Female")[0].transform.localPosition;
        Game.Frames(2f);
        Assert.NotEqual(start, Enemies("Female")[0].transform.localPosition);
        Kill();
        // A female is worth 5, and at intelligence 100 one kill shows 500. That fits score ×
        // intelligence: 5 × 100 = 500.
        Assert.Equal("500", Score());

        // While paused, 2 s pass without the Time label changing. After continue, another 2 s
        // change it.
        exam.pressPause();
        string time = Game.Get<UILabel>("Time").text;
        Game.Frames(2f);
        Assert.True(Shown("PauseBase"));
        Assert.Equal(time, Game.Get<UILabel>("Time").text);
        exam.pressPauseContinue();
        Game.Frames(2f);
        Assert.NotEqual(time, Game.Get<UILabel>("Time").text);

        Finish();
        Assert.Equal("500", Game.Child<UILabel>(uiRoot, "ResultScore").text);
        Assert.Equal("Rank_F", Game.Child<UISprite>(uiRoot, "ResultJudge").spriteName);
        Assert.Equal("500", Game.Child<UILabel>(uiRoot, "ResultMaxScore").text);
        Assert.Equal(0, SystemCtrl.instance.GetJudge());
        // One smash at intelligence 100 earns more than 0.1 experience, cut to 0.1 below score 10000.
        Assert.Equal(0.1f, SystemCtrl.instance.GetExp(), 3);
        // Males still alive at the end must lie within ±288 × ±512 of the centre.
        Assert.All(Enemies("Male"), e => Assert.True(Math.Abs(e.transform.localPosition.x) <= 288f && Math.Abs(e.transform.localPosition.y) <= 512f));
    }

    [Theory]
    [InlineData(0, 0, false, "10000", "19999")]
    [InlineData(5, 5, true, "15000", "30000")]
    [InlineData(5, 5, false, "15000", "19999")]
    public void Kill_scores_follow_intelligence_capped_for_beginners_by_costumes_and_by_the_judges_passed(int judge, int judgeOpen, bool costumes, string first, string second)
    {
        // At intelligence 3000 one female kill is 5 × 3000 = 15000, which is what the costumes row
        // expects twice (15000, then 30000). With judge 0 the first kill stops at 10000. Without
        // both costumes the total stops at 19999.
        StartExam(() => {
            PlayerPrefs.SetInt("Intelligence", 3000);
            PlayerPrefs.SetInt("Judge", judge);
            PlayerPrefs.SetInt("JudgeOpen", judgeOpen);
            PlayerPrefs.SetInt("Costume2", costumes ? 1 : 0);
            PlayerPrefs.SetInt("Costume3", costumes ? 1 : 0);
        });

        Kill();
        Assert.Equal(first, Score());
        Kill();
        Assert.Equal(second, Score());
    }

    [Fact]
    public void A_first_judge_unlocks_a_costume_whose_popup_waits_1_s_then_a_trophy_rank_in_shows()
    {
        StartExam(() => {
            PlayerPrefs.SetInt("Intelligence", 2000);
            // Stamina starts at 1, stamped now, and after the exam it is expected to be 5 to one
            // decimal.
            PlayerPrefs.SetFloat("Stamina", 1f);
            PlayerPrefs.SetString("StaminaTime", DateTime.Now.ToBinary().ToString());
        });
        Kill();
        Finish();
        Assert.Equal("Rank_E", Game.Child<UISprite>(uiRoot, "ResultJudge").spriteName);
        Assert.Equal(5f, SystemCtrl.instance.GetStamina(), 1);

        // The result press unlocks costume 1. A costume press within the first second leaves the
        // popup shown, and after Frames(1f), which is 10 frames, the next press closes both it and
        // the result.
        exam.pressResult();
        Assert.Equal(1, SystemCtrl.instance.GetCostumeEnable(1));
        Assert.Equal("isyou_get_1", Game.Child<UISprite>(uiRoot, "CostumeGet").spriteName);
        exam.pressCostumeGet();
        Assert.True(Shown("CostumeGet"));
        Game.Frames(1f);
        exam.pressCostumeGet();

        Assert.False(Shown("CostumeGet") || Shown("Result"));
        Assert.True(Shown("MessageRankIn"));
        // "1位" is the place shown for a first rank-in.
        Assert.Equal("1位", Game.Child<UILabel>(uiRoot, "MessageRankInLabel").text);
        Assert.False(Shown("MessageRankUp") || Shown("MessageRankCurrent"));
        string best = Game.Child<UILabel>(uiRoot, "ResultScore").text;

        // The trophies won are kept, so a second exam at the same place shows the current rank.
        Game.Load("Exam", ExamLevel);
        Finish();
        exam.pressResult();
        Assert.True(Shown("MessageRankCurrent"));
        Assert.Equal("1位", Game.Child<UILabel>(uiRoot, "MessageRankCurrentLabel").text);
        Assert.Equal(best, Game.Child<UILabel>(uiRoot, "MessageRankCurrentScore").text);
        Assert.False(Shown("MessageRankIn") || Shown("MessageRankUp"));
    }

    /// <summary>A rival with 5000, on the server before the exam loads, puts the player second.</summary>
    static void ExamAgainstARival()
    {
        // Trophies 0 to 3 are already set, so this exam wins no new trophy. The rival's 5000 is on
        // the server before the level loads. One kill at intelligence 2000 gives 5 × 2000 = 10000.
        StartExam(() => {
            PlayerPrefs.SetInt("Intelligence", 2000);
            for (int i = 0; i < 4; i++) {
                PlayerPrefs.SetInt("trophie" + i, 1);
            }
        }, () => Game.Rival(5000));
        Kill();
        Finish();
        exam.pressResult();
    }

    [Fact]
    public void Without_new_trophies_a_better_place_shows_the_rank_up()
    {
        ExamAgainstARival();

        // The second has passed, so the costume press here is the one that moves on to the rank
        // message.
        Game.Frames(1f);
        exam.pressCostumeGet();

        Assert.True(Shown("MessageRankUp"));
        Assert.Equal("1位", Game.Child<UILabel>(uiRoot, "MessageRankUpLabel").text);
        Assert.False(Shown("MessageRankIn") || Shown("MessageRankCurrent"));
    }

    [Fact]
    public void A_sting_freezes_its_target_and_a_stung_female_brings_two_more()
    {
        StartExam(() => PlayerPrefs.SetInt("Intelligence", 100));
        Assert.True(Game.RunUntil(() => Enemies("Female").Length > 0));
        Engine.Step(Game.Dt);
        EnemyCtrl target = Enemies("Female")[0];
        int females = Enemies("Female").Length;

        // The first roll of this seed is 99: above the 95 that a smash needs to stay under.
        UnityEngine.Random.InitState(12);
        // After this seed, the tap is expected to start a sting rather than a smash. Erika goes to
        // StateSpCharge, the target's moveSpeed becomes 0 and "black" is shown.
        target.gameObject.SendMessage("OnClick");

        Assert.Equal(ErikaCtrl.StateSpCharge, Game.Get<ErikaCtrl>("Erika").GetState());
        Assert.Equal(0f, target.moveSpeed);
        Assert.True(Shown("black"));
        Assert.True(Game.RunUntil(() => target.hp <= 0));
        // The stung female leaves the count once her hp reaches 0, and two more arrive: females −
        // 1 + 2 = females + 1.
        Assert.Equal(females + 1, Enemies("Female").Length);
        // The dead target keeps the sprite "female_for_sting".
        Assert.Equal("female_for_sting", target.GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void The_boss_interval_never_drops_below_4_s()
    {
        Game.Reset();
        EnemyGenerator gen = Game.Make<EnemyGenerator>("EnemyGenerator");
        gen.intervalBoss = 5f;
        // 5 − 0.5 = 4.5 is above the floor. The next 4.5 − 3 = 1.5 is clamped to 4.
        gen.IntervalBossAdd(-0.5f);
        Assert.Equal(4.5f, gen.intervalBoss);
        gen.IntervalBossAdd(-3f);
        Assert.Equal(4f, gen.intervalBoss);
    }
}

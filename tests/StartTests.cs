/*
 * Drives the game's start-up scenes through simulated frames and checks the level each step lands
 * on, the prefs it leaves and the login state held by Communicate. Each test resets the game,
 * loads a level whose contents a lambda builds, then presses a SceneMove button or lets frames
 * pass. The static sceneMove is filled by TitleLevel during that load, so each test must load a
 * level that calls TitleLevel before it presses a button.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Boot, title, registration, story and manual.</summary>
public class StartTests : GameTest
{
    /// <summary>
    /// Shared across tests; only valid after a Game.Load whose builder called TitleLevel, and
    /// replaced on each such load.
    /// </summary>
    static SceneMove sceneMove;

    /// <summary>
    /// Returns the UI root so tests can look up the error text and the Collider object under it.
    /// </summary>
    static GameObject TitleLevel()
    {
        GameObject uiRoot = Game.UiRoot();
        sceneMove = Game.Make<SceneMove>("SceneMove");
        return uiRoot;
    }

    [Fact]
    public void Boot_sets_up_the_ads_and_loads_the_title_after_0_4_s()
    {
        Game.Reset(boot: false);
        Game.Load("First", () => Game.Make("FirstCtrl", typeof(FirstCtrl)));

        // Checking at 0.3 s and again after 0.5 s in all brackets the switch to Title between
        // those two times.
        Game.Frames(0.3f);
        Assert.Equal("First", Application.loadedLevelName);
        Game.Frames(0.2f);

        Assert.Equal("Title", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("NendAdBanner"));
        Assert.NotNull(GameObject.Find("NendAdBannerTop"));
    }

    [Fact]
    public void Title_start_sends_a_first_launch_to_registration()
    {
        Game.Reset();
        Game.Load("Title", () => TitleLevel());

        // A first launch needs only one step to reach Init, while the registered case below polls
        // with RunUntil because login passes through the server.
        sceneMove.pressStart();
        Engine.Step(Game.Dt);

        Assert.Equal("Init", Application.loadedLevelName);
    }

    [Fact]
    public void Title_start_logs_a_registered_player_in_and_goes_home()
    {
        Game.Reset();
        Game.Load("Title", () => TitleLevel());
        Game.Register();

        sceneMove.pressStart();

        Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Home"));
        Assert.True(Communicate.instance.GetUserID() > 0);
    }

    [Fact]
    public void Title_start_shows_a_login_error_when_the_server_refuses()
    {
        // Marks the player as initialised with a guid the server refuses, so start takes the login
        // path and the test expects error 40001 while staying on Title.
        Game.Reset(() => {
            PlayerPrefs.SetInt("init", 1);
            PlayerPrefs.SetString("guid", "nobody");
        });
        GameObject uiRoot = null;
        Game.Load("Title", () => uiRoot = TitleLevel());

        sceneMove.pressStart();

        Assert.True(Game.RunUntil(() => Game.Error(uiRoot) != null));
        Assert.Equal("ErrorCode:40001\nLogin Error", Game.Error(uiRoot));
        Assert.Equal("Title", Application.loadedLevelName);
    }

    [Fact]
    public void Registration_clears_the_prefs_registers_logs_in_and_opens_the_story()
    {
        // Costume is set to 2 beforehand so that reading 0 afterwards shows registration cleared
        // it.
        Game.Reset(() => PlayerPrefs.SetInt("Costume", 2));
        Game.Load("Init", () => TitleLevel());
        Engine.Step(Game.Dt);

        sceneMove.pressInit();

        Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Story"));
        Assert.Equal(0, PlayerPrefs.GetInt("Costume"));
        Assert.Equal(1, PlayerPrefs.GetInt("init"));
        Assert.Equal(Communicate.instance.GetGuid(), PlayerPrefs.GetString("guid"));
        Assert.Equal(32, PlayerPrefs.GetString("guid").Length);
        Assert.True(Communicate.instance.GetUserID() > 0);
    }

    [Fact]
    public void A_registration_that_cannot_reach_the_server_releases_the_input_and_stays()
    {
        Game.Reset();
        GameObject uiRoot = null;
        Game.Load("Init", () => uiRoot = TitleLevel());
        // Binding to port 0 takes a free port; stopping the listener leaves nothing listening
        // there, so requests to serverUrl cannot connect.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        Communicate.serverUrl = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
        closed.Stop();

        sceneMove.pressInit();
        // The Collider is shown while the request is pending and must be hidden again once it
        // fails.
        Assert.True(Game.Shown(uiRoot, "Collider"));

        Assert.True(Game.RunUntil(() => !Game.Shown(uiRoot, "Collider")));
        Assert.Equal(0, SystemCtrl.instance.GetInit());
        // Waiting another 0.5 s shows that no delayed level change follows the failure.
        Game.Frames(0.5f);
        Assert.Equal("Init", Application.loadedLevelName);
    }

    [Fact]
    public void Story_types_a_character_each_0_1_s_and_skip_goes_to_the_manual_on_a_first_pass()
    {
        Game.Reset();
        UILabel story = null;
        Game.Load("Story", () => {
            story = Game.Make<UILabel>("Story");
            Game.Make("StoryCtrl", typeof(StoryCtrl));
            TitleLevel();
        });

        Game.Frames(0.5f);
        Assert.Equal("とある女子", story.text);
        Game.Frames(30f);
        Assert.EndsWith("できるのか……？", story.text);

        sceneMove.pressSkip();
        Engine.Step(Game.Dt);
        Assert.Equal("Manual", Application.loadedLevelName);
    }

    [Fact]
    public void Story_skip_and_manual_finish_go_to_the_config_after_the_first_pass()
    {
        // With ModelInitCnt at 1 both Skip and Manual finish lead to Config, whereas the story
        // test above, with no prefs set, reaches Manual.
        Game.Reset(() => PlayerPrefs.SetInt("ModelInitCnt", 1));
        Game.Load("Story", () => TitleLevel());
        sceneMove.pressSkip();
        Engine.Step(Game.Dt);
        Assert.Equal("Config", Application.loadedLevelName);

        Game.Load("Manual", () => TitleLevel());
        sceneMove.pressManualFinish();
        Engine.Step(Game.Dt);
        Assert.Equal("Config", Application.loadedLevelName);
    }

    [Fact]
    public void Manual_lights_the_dot_of_the_page_under_the_clip_offset()
    {
        Game.Reset();
        // Index 5 is Point5_5, so page 5 must light Point5_5 while Point5 and Point6 stay off.
        string[] names = { "Point1", "Point2", "Point3", "Point4", "Point5", "Point5_5", "Point6", "Point7", "Point8" };
        UIPanel scroll = Game.Make<UIPanel>("Scroll View");
        foreach (string name in names) {
            Game.Make(name, typeof(UISprite));
        }
        Game.Make("ManualCtrl", typeof(ManualCtrl));

        foreach (int page in new[] { 1, 5, 8, 0 }) {
            // For page 5 the offset is 540 × 5 + 269 = 2969, and only names[5] should then show
            // the active sprite; page 0 comes last to check the first dot lights again.
            scroll.clipOffset = new Vector2(540f * page + 269f, 0f);
            Game.Frames(0.2f);
            for (int i = 0; i < names.Length; i++) {
                Assert.Equal(i == page ? "asobikata_activ" : "asobikata_activ_off", Game.Get<UISprite>(names[i]).spriteName);
            }
        }
    }

    [Fact]
    public void Manual_finish_on_a_first_pass_logs_in_and_goes_home()
    {
        Game.Reset();
        Game.Load("Manual", () => TitleLevel());
        // Registering after the load, as in the title login test, lets Manual finish log in
        // instead of landing on Config.
        Game.Register();

        sceneMove.pressManualFinish();

        Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Home"));
    }
}

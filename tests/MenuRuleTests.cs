/*
 * Checks menu behaviour by loading Main_Menu or a level with the Game helpers and asserting on the
 * selected item, label text, PlayerPrefs, loaded scene names and the CBManager leaderboards. Tests
 * seed saved preferences through Fresh, call Start with a scene name and sometimes a second
 * argument, then drive input with Run command strings. The leaderboard tests use Online and
 * CBManager.instance.error to make submissions succeed, fail or stall. The connection test polls
 * with Thread.Sleep because its answer arrives from the background.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static Game;

// The rules the menu's jobs rest on.
public class MenuRuleTests
{
    [Fact]
    public void DemoCap_FinishingLevelThreeStillOpensOnlyThreeLevels()
    {
        // The saved version is the lower-case full with currentLevel 3, so finishing level 3 must
        // return to Main_Menu, keep currentLevel at 3, leave lock_04 visible and rest the selector
        // on lock_03.
        Fresh(("currentLevel", 3), ("gameVersion", "full"));
        Start("Level_03");
        Teleport("WhiteBot", 8f);
        Run("wait 0.1");
        Teleport("BlackBot", 8f);
        Run("wait 0.1");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
        Assert.True(Find("lock_04").renderer.enabled);
        Assert.Equal(Position("lock_03"), Position("LevelSelector"));
        // The Well done! notification is checked after 3 s in the menu.
        Run("wait 3");
        Assert.StartsWith("Well done!", Text("NotificationText"));
    }

    [Fact]
    public void Store_WithoutTheProduct_ShowsPlainBuy_AndAnswersEveryPurchaseUnpaid()
    {
        Fresh();
        // runningOnOuya is set only while the menu starts and buy is pressed, then cleared; the
        // label must stay BUY, the purchase must report the problem message, and gameVersion must
        // not become FULL.
        OuyaSDK.runningOnOuya = true;
        Start("Main_Menu");
        // The URL count is taken first, so the check means no new URL was opened by this purchase.
        int opened = Application.openedURLs.Count;
        Run("wait 1", "down", "o");
        OuyaSDK.runningOnOuya = false;
        Assert.Equal("BUY", Text("BUY_text"));
        Assert.Equal("There's been a problem while attempting to purchase", Field<string>(Menu, "notificationString"));
        Assert.NotEqual("FULL", PlayerPrefs.GetString("gameVersion"));
        Assert.Equal(opened, Application.openedURLs.Count);
    }

    [Fact]
    public void BuyOffOuya_OpensTheStorePage()
    {
        // Without that flag the same buy press must open the store page, shown in the text
        // returned by Run.
        Fresh();
        Start("Main_Menu");
        Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.Valvovio.TwinRobots.NoAds", Run("wait 1", "down", "o"));
    }

    [Fact]
    public void PhoneMenu_ATapDoesWhatOWould_AndADraggedSliderIsSaved()
    {
        Fresh();
        // With "0" passed to Start, clicks replace O: after CONF, a slider drag to 0.5 and BACK,
        // PLAY is selected and 0.5 is applied to AudioListener and saved as sfxLevel.
        Start("Main_Menu", "0");
        Run("wait 1.5", "click CONF", "drag SFX_Slider 0.5", "click BACK");
        Assert.Equal("PLAY", Selected);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfxLevel"));
        Run("click PLAY");
        Assert.Equal("START", Selected);
        Run("click START");
        Assert.Equal("Level_01", Application.loadedLevelName);
    }

    [Fact]
    public void ScoresManager_SubmitsTwoPlayerTimesToBoardsAboveTwentyEight_AndMarksThemSubmitted()
    {
        // Seeds an unsubmitted level 3 two-player best of 40 by ANA, a level 2 one-player best
        // already submitted, and an offline score 55 by BOB for level 5.
        Fresh(("isOnline", 1), ("currentLevel", 3), ("Level_03_bestScore2P", 40), ("Level_03_bestScoreName2P", "ANA"),
            ("Level_03_submitted2P", "no"), ("Level_02_bestScore1P", 30), ("Level_02_submitted1P", "yes"),
            ("offlineData_Name", "BOB"), ("offlineData_Score", 55), ("offlineData_Level", 5), ("offlineData_numPlayers", 1));
        Online();
        // A failed submission stays to be sent again: the best time unmarked, the offline time kept.
        CBManager.instance.error = "timeout";
        Start("Main_Menu", "2");
        Assert.Equal("no", PlayerPrefs.GetString("Level_03_submitted2P"));
        Assert.Equal(55, PlayerPrefs.GetInt("offlineData_Score"));
        // With the error cleared, reloading Main_Menu must resend both pending scores.
        CBManager.instance.error = null;
        Run("load Main_Menu");
        // BOB's score lands on board 5, its level, and its keys are removed; ANA's two-player
        // level 3 lands on board 28 + 3 = 31, and level 2, already yes, sends nothing.
        Assert.Equal("BOB", CBManager.instance.boards[5].Single().user.username);
        Assert.False(PlayerPrefs.HasKey("offlineData_Score"));
        Assert.Equal("ANA", CBManager.instance.boards[31].Single().user.username);
        Assert.False(CBManager.instance.boards.ContainsKey(2));
        Assert.Equal("yes", PlayerPrefs.GetString("Level_03_submitted2P"));
        // Before a level is chosen topScore1 shows NO DATA; after moving to level 3 the top place
        // and the YOU line both read 00:40 - ANA.
        Assert.Equal("NO DATA", Text("topScore1"));
        Run("wait 1", "o", "wait 1.5", "left", "o");
        Assert.Equal("00:40 - ANA", Text("topScore1"));
        Assert.Equal("00:40 - ANA", Text("topScoreYOU"));
        // The scores came through the menu's first ScoresManager, not the second menu's copy: its coroutine ends.
        Run("wait 1");
        Assert.Equal(1f, Find("LevelSelector").transform.localScale.x);
    }

    [Fact]
    public void ShowScores_FillsOneTwoOrThreePlaces_AndAnErrorEmptiesThem()
    {
        Fresh();
        Start("Main_Menu");
        CBLeaderboardScore[] scores =
        {
            new CBLeaderboardScore { idLeaderboard = 1, score = "61", user = new CBUser { username = "\"ANA\"" } },
            new CBLeaderboardScore { idLeaderboard = 1, score = "75", user = new CBUser { username = "BEA" } },
            new CBLeaderboardScore { idLeaderboard = 1, score = "3600", user = new CBUser { username = "CAL" } },
        };
        // Reads the three place labels in order for each comparison.
        string[] Places() { return new[] { Text("topScore1"), Text("topScore2"), Text("topScore3") }; }
        // Labels are read right after StartCoroutine, so they must be set before its first yield;
        // scores are mm:ss, so 61 is 01:01, and the quotes around ANA are dropped.
        Menu.StartCoroutine(Menu.ShowScores(1, scores.Take(1).ToArray(), null));
        Assert.Equal(new[] { "01:01 - ANA", "NO DATA", "NO DATA" }, Places());
        // An empty error string must count as no error, so 75 shows as 01:15 and the empty third
        // place as NO DATA.
        Menu.StartCoroutine(Menu.ShowScores(1, scores.Take(2).ToArray(), ""));
        Assert.Equal(new[] { "01:01 - ANA", "01:15 - BEA", "NO DATA" }, Places());
        // 3600 seconds is 60 minutes, so CAL shows 60:00.
        Menu.StartCoroutine(Menu.ShowScores(1, scores, null));
        Assert.Equal(new[] { "01:01 - ANA", "01:15 - BEA", "60:00 - CAL" }, Places());
        // Any error text such as timeout must blank all three places even with scores present.
        Menu.StartCoroutine(Menu.ShowScores(1, scores, "timeout"));
        Assert.Equal(new[] { "NO DATA", "NO DATA", "NO DATA" }, Places());
    }

    [Fact]
    public void LoadOptions_DefaultsWhenNoneAreSaved_AndAppliesSavedOnes()
    {
        Fresh();
        Start("Main_Menu");
        // With nothing saved, the defaults must be graphics 1, brightness 0, fps 0, level 1 and
        // one player, giving 30 fps, 2 pixel lights and full volume.
        Assert.Equal(1f, PlayerPrefs.GetFloat("graphicLevel"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("brightnessLevel"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("fpsLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("numPlayers"));
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(2, QualitySettings.pixelLightCount);
        Assert.Equal(1f, AudioListener.volume);

        // graphicLevel 0 must give no pixel lights and fpsLevel 1 must give 60 fps.
        Fresh(("graphicLevel", 0f), ("sfxLevel", 0.5f), ("fpsLevel", 1f));
        Start("Main_Menu");
        Assert.Equal(0, QualitySettings.pixelLightCount);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void LevelSelectionKeys_SkipLockedLevels()
    {
        // With currentLevel 9 left from START lands on lock_09 and right returns; up from lock_09
        // must reach lock_02, and two downs return to lock_09 with the selector on it.
        Fresh(("gameVersion", "FULL"), ("currentLevel", 9));
        Start("Main_Menu");
        Run("wait 1", "o", "wait 1.5", "left");
        Assert.Equal("lock_09", Selected);
        Run("right");
        Assert.Equal("START", Selected);
        Run("left", "up");
        Assert.Equal("lock_02", Selected);
        Run("down", "down");
        Assert.Equal("lock_09", Selected);
        Assert.Equal(Position("lock_09"), Position("LevelSelector"));
    }

    [Fact]
    public void PlayersPlate_SwitchesPlayers_AndLevelOneGoesThroughTheControls()
    {
        Fresh();
        // The players plate must switch to 2 PLAYERS and save 2, and starting level one then must
        // load Controls while keeping 2.
        Start("Main_Menu", "2");
        Run("wait 1", "o", "wait 1.5", "left");
        Assert.Equal("MENU_numPlayersPlate", Selected);
        Run("o");
        Assert.Equal("2 PLAYERS", Text("NumOfPlayers_text"));
        Assert.Equal(2, PlayerPrefs.GetInt("numPlayers"));
        Run("a", "o");
        Assert.Equal("Controls", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("numPlayers"));

        // With 2 saved but "0" passed to Start, LoadLevel must go straight to Level_01 and save 1
        // player.
        Fresh(("numPlayers", 2));
        Start("Main_Menu", "0");
        Menu.LoadLevel();
        Run("wait 0.1");
        Assert.Equal("Level_01", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("numPlayers"));
    }

    [Fact]
    public void ConnectionCheck_GoesOfflineWithoutTheNetwork()
    {
        // isOnline 1 is saved before start, so only the check's result can clear it.
        Fresh(("isOnline", 1), ("currentLevel", 2));
        Start("Main_Menu");
        Assert.Equal("NO DATA", Text("topScore1"));
        // The check's answer comes in the background, a frame after it is in.
        for (int i = 0; i < 1000 && PlayerPrefs.GetInt("isOnline") == 1; i++)
        {
            // Sleeps 10 ms between steps, up to 1000 times, so the background answer has real time
            // to arrive.
            Thread.Sleep(10);
            Engine.Step();
        }
        // Once offline, the level's scores must read OFFLINE instead of NO DATA.
        Assert.Equal(0, PlayerPrefs.GetInt("isOnline"));
        Run("wait 1", "o", "wait 1.5", "left", "left");
        Assert.Equal("lock_01", Selected);
        Assert.Equal("OFFLINE", Text("topScore1"));

        // A stalled network holds up nothing.
        Fresh();
        // Under a stalled network, 6 s of game waiting and a down press must reach BUY within 5 s
        // of real time, so no menu step waits on the network.
        Online(stalled: true);
        var clock = Stopwatch.StartNew();
        Start("Main_Menu");
        Run("wait 6", "down");
        Assert.Equal("BUY", Selected);
        Assert.True(clock.ElapsedMilliseconds < 5000);
    }
}

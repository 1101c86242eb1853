/*
 * Drives each player job through the Game helpers: Fresh clears PlayerPrefs and the services'
 * state and saves the given preferences, Start builds a scene, and Run feeds host commands such as
 * key presses, stick moves and waits. Assertions then read scene objects, PlayerPrefs and the stub
 * engine's statics, such as Screen, Application and Debug.lines. Anything that must shape a
 * scene's start goes after Fresh, which would clear it, and before Start: a device command, news
 * items or the local proxy from Online. All of this is shared static state, so the assembly turns
 * off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// One short test a job of ../shared/JOBS.md, each from its start in the example, driven as a player drives it.
public class JobTests
{
    [Fact]
    public void Launcher_PreselectsTheSavedResolution_AndStartGameSavesTheChoice()
    {
        // The values arrive boxed as int, so Fresh stores them with SetInt.
        Fresh(("WindowWidth", 1024), ("WindowHeight", 768));
        Start("Launcher");
        Assert.Equal("1024 x 768", Find("ResolutionList").GetComponent<UIPopupList>().selection);
        // The resolution is chosen by its list label, so the text must match an entry exactly,
        // including the spaces around the x.
        Run("click FullScreen_ON", "choose ResolutionList 800 x 600", "click ShowAtLaunch_OFF", "click StartButton");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
        Assert.Equal(800, Screen.width);
        Assert.Equal(450, Screen.height);
        Assert.True(Screen.fullScreen);
        Assert.Equal(1, PlayerPrefs.GetInt("UseFullScreen"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowAtLaunch"));
        Assert.Equal(600, PlayerPrefs.GetInt("WindowHeight"));
    }

    [Fact]
    public void MenuStart_LoadsOptions_GreetsTheDemo_AndShowsTheUnlockedLevels()
    {
        // With currentLevel 2, levels one and two are open: lock_02 is hidden, lock_03 still
        // shows, and the selector sits on the last open level.
        Fresh(("currentLevel", 2));
        Start("Main_Menu");
        Run("wait 3");
        Assert.StartsWith("Hello!", Text("NotificationText"));
        Assert.False(Find("lock_02").renderer.enabled);
        Assert.True(Find("lock_03").renderer.enabled);
        Assert.Equal(Position("lock_02"), Position("LevelSelector"));
        // Fresh saved no sfxLevel, and GetFloat's default here would be 0, so reading 1f means the
        // menu wrote the option at start.
        Assert.Equal(1f, PlayerPrefs.GetFloat("sfxLevel"));
        Assert.Equal("PLAY", Selected);
    }

    [Fact]
    public void GamepadNavigation_MovesBetweenButtons_OpensAndLeavesEachView()
    {
        Fresh();
        Start("Main_Menu");
        // The expected selections trace the menu column from the top: PLAY, BUY, CONF, then the
        // credits entry three downs from PLAY. 'o' opens the selected view and 'a' leaves it back
        // to PLAY.
        Run("wait 1", "down");
        Assert.Equal("BUY", Selected);
        Run("stick 0 -1", "stick 0 0");
        Assert.Equal("CONF", Selected);
        Run("o");
        Assert.Equal("BACK", Selected);
        Run("a");
        Assert.Equal("PLAY", Selected);
        Run("o");
        Assert.Equal("START", Selected);
        Run("a", "down", "down", "down", "o");
        Assert.Equal("CREDITSBACK", Selected);
        Run("wait 2");
        Assert.StartsWith("'2012", Text("CreditsText"));
        Run("o");
        Assert.Equal("PLAY", Selected);
    }

    [Fact]
    public void LevelSelection_SkipsLockedLevels_ShowsYourBestTime_AndStartsTheLevel()
    {
        // The saved best time of 75 seconds is expected as 01:15. With no proxy set by Online, the
        // online board reads OFFLINE.
        Fresh(("currentLevel", 2), ("Level_02_bestScore1P", 75));
        Start("Main_Menu");
        Run("wait 1", "o", "wait 1.5", "left");
        Assert.Equal("lock_02", Selected);
        Assert.Equal("01:15 - YOU", Text("topScoreYOU"));
        Assert.Equal("OFFLINE", Text("topScore1"));
        // The second left reaches a level with no saved time, so the player's line reads NO DATA.
        Run("left");
        Assert.Equal("NO DATA", Text("topScoreYOU"));
        // The first click on a level only selects it; a second click on the same level moves on to
        // START.
        Run("click lock_02");
        Assert.Equal("lock_02", Selected);
        Run("click lock_02");
        Assert.Equal("START", Selected);
        Run("o");
        Assert.Equal("Level_02", Application.loadedLevelName);
    }

    [Fact]
    public void Options_SlidersApplyTheirSetting_AndBackSavesThem()
    {
        Fresh();
        Start("Main_Menu");
        // From the defaults, one 'left' on the SFX slider is expected to give 0.9, and the
        // listener volume shows it at once. Each slider acts before anything is saved.
        Run("wait 1", "down", "down", "o", "up", "left");
        Assert.Equal("SFX_Slider", Selected);
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Run("up", "right");
        Assert.Equal(0.52f, RenderSettings.ambientLight.r, 3);
        Run("up", "left", "up", "right");
        Assert.Equal("Fps_Slider", Selected);
        Assert.Equal(35, Application.targetFrameRate);
        // The saved levels are only asserted after 'a' leaves the options view, which is when the
        // test expects them written.
        Run("a", "o");
        Assert.Equal("PLAY", Selected);
        Assert.Equal(1, QualitySettings.pixelLightCount);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("graphicLevel"));
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("sfxLevel"), 3);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("brightnessLevel"), 3);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("fpsLevel"));
    }

    [Fact]
    public void Exit_OpensTheConfirmDialog_NoClosesIt_YesQuits()
    {
        Fresh();
        Start("Main_Menu");
        // On the main menu 'a' opens the exit dialog, with No preselected; the same dialog is
        // reached by opening the fifth entry, four downs from PLAY.
        Run("wait 1", "a");
        Assert.Equal("noButton", Selected);
        Run("a");
        Assert.Equal("PLAY", Selected);
        Assert.Null(Find("noButton"));
        Run("down", "down", "down", "down", "o");
        Assert.Equal("noButton", Selected);
        Run("o");
        Assert.Equal("PLAY", Selected);
        Run("down", "down", "down", "down", "o", "wait 0.5", "left", "o");
        // The stub Application.Quit calls OnApplicationQuit on each behaviour and then sets
        // Engine.quit, so the flag shows Quit was reached.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Demo_OpensThreeLevels_TheStoreAnswersUnpaid_AndAPurchaseUnlocksLevelFour()
    {
        Fresh(("currentLevel", 9));
        // Fresh runs the Android device command, so this one must come after Fresh and before
        // Start to take effect.
        Run("device OUYA");
        Start("Main_Menu");
        // The saved currentLevel of 9 still opens only three levels on this device.
        Assert.False(Find("lock_03").renderer.enabled);
        Assert.True(Find("lock_04").renderer.enabled);
        Run("wait 1", "down");
        Assert.Equal("BUY ($1.99)", Text("BUY_text"));
        Run("o", "wait 6");
        Assert.StartsWith("There's been a problem", Text("NotificationText"));
        Assert.True(Find("lock_04").renderer.enabled);
        // The purchase is fed straight to the SDK's test hook. Afterwards currentLevel reads 4, so
        // the saved 9 is replaced, and the $1.99 price is sent as USD 199, in cents.
        OuyaSDK.purchaseSucceededForTest(OuyaSDK.storeProducts[0]);
        Assert.False(Find("lock_04").renderer.enabled);
        Assert.Equal("FULL", PlayerPrefs.GetString("gameVersion"));
        Assert.Equal(4, PlayerPrefs.GetInt("currentLevel"));
        Assert.Null(Find("BUY"));
        Assert.Equal("PURCHASE:BUY_FULL_GAME USD 199", GA.API.Sent.events.Last());
    }

    [Fact]
    public void OnlineScores_SubmitsOfflineTimes_ShowsTheTopThree_AndTheNews()
    {
        Fresh(("isOnline", 1), ("Level_01_bestScore1P", 50), ("Level_01_bestScoreName1P", "YOU"), ("Level_01_submitted1P", "no"));
        // Fresh clears the news list, so the item is added after it.
        CBManager.instance.news.Add("Twin Robots 2 is out!");
        // Online must run before Start, because the menu checks the connection when it starts and
        // Fresh has just cleared the proxy.
        Online();
        Start("Main_Menu");
        // The one offline time (50 s, not yet submitted) becomes the single entry on board 1, and
        // the submitted flag turns to yes.
        Assert.Equal("50", CBManager.instance.boards[1].Single().score);
        Assert.Equal("yes", PlayerPrefs.GetString("Level_01_submitted1P"));
        Assert.Equal("00:50 - YOU", Text("topScore1"));
        // Only one score exists, so the second place shows NO DATA.
        Assert.Equal("NO DATA", Text("topScore2"));
        Run("wait 5.5");
        Assert.StartsWith("Twin Robots 2", Text("NotificationText"));
        Assert.Equal(1, PlayerPrefs.GetInt("isOnline"));
    }

    [Fact]
    public void MenuExtras_ScaleTheSelectedButton_TheRobotLands_AndTheInputClearsItsPlaceholder()
    {
        Fresh();
        Start("Main_Menu");
        // The robot is still falling right after Start and is expected to land at y 0 and idle
        // within a second.
        Assert.True(Find("MenuBot/robot").animation.IsPlaying("freeFall"));
        Assert.Equal(1.5f, Find("PLAY_text").transform.localScale.x);
        Run("wait 1", "down");
        Assert.Equal(1.5f, Find("BUY_text").transform.localScale.x);
        Assert.Equal(1f, Find("PLAY_text").transform.localScale.x);
        Assert.Equal(0f, Position("MenuBot").y);
        Assert.True(Find("MenuBot/robot").animation.IsPlaying("idle"));
        Run("type NameInput BOB");
        Assert.Equal("BOB", Find("NameInput").GetComponent<UIInput>().text);
        // Typing into the name input moves the selection on to the next button.
        Assert.Equal("nextButton", Selected);
    }

    [Fact]
    public void LevelStart_SetsOneCamera_FullEnergy_AndGivesWhiteBotControl()
    {
        Fresh();
        Start("Level_05");
        Assert.True(Find("SinglePlayerCamera").activeSelf);
        Assert.Null(Find("MultiplayerCameraL"));
        // Both robots start with 1000 energy, and the stick moves only the active one, WhiteBot;
        // BlackBot stays at its start of -2.
        Assert.Equal(1000f, Energy("WhiteBot"));
        Assert.Equal(1000f, Energy("BlackBot"));
        Assert.Equal(Find("WhiteBot"), Common.activeBot);
        Run("stick 1 0", "wait 0.3", "stick 0 0");
        Assert.True(Position("WhiteBot").x > 1f);
        Assert.Equal(-2f, Position("BlackBot").x);

        // Fresh runs again so that Level_01 starts from cleared preferences and services.
        Fresh();
        Start("Level_01");
        Run("wait 3");
        Assert.Equal(-6.63f, Find("SinglePlayerCamera").transform.localPosition.x, 2);
        Assert.Equal(0.05f, Find("baldosa").renderer.material.color.r, 3);
        Run("wait 6.5");
        Assert.Equal(1f, Find("baldosa").renderer.material.color.r);
    }

    [Fact]
    public void Moving_RunDrainsEnergy_JumpCostsEnergy_TheRobotLands_AndTheCameraFollows()
    {
        Fresh();
        Start("Level_05");
        Run("stick -1 0", "wait 0.3", "stick 0 0", "wait 1");
        Assert.True(Position("WhiteBot").x < -2f);
        Assert.True(Energy("WhiteBot") < 1000f);
        Assert.True(Position("SinglePlayerCamera").x < -1f);
        float energy = Energy("WhiteBot");
        Run("o");
        Assert.True(Position("WhiteBot").y > 1f);
        // The energy is read just before the jump, so the difference is the jump's cost alone: 20,
        // to one decimal place.
        Assert.Equal(energy - 20f, Energy("WhiteBot"), 1);
        Run("wait 1");
        Assert.Equal(0f, Position("WhiteBot").y);
    }

    [Fact]
    public void Switching_GivesTheOtherRobotControlAndTheCamera()
    {
        Fresh();
        Start("Level_05");
        // 'u' hands control to BlackBot before the stick moves, so WhiteBot stays at x 0.
        Run("u", "stick 1 0", "wait 0.3", "stick 0 0");
        Assert.Equal(Find("BlackBot"), Common.activeBot);
        Assert.True(Position("BlackBot").x > -1f);
        Assert.Equal(0f, Position("WhiteBot").x);
        // The camera's target is a child of the followed robot, so its parent names that robot.
        Assert.Equal("BlackBot", Find("SinglePlayerCamera").GetComponent<CameraFollow>().Get_target().parent.name);
    }

    [Fact]
    public void PluggingIn_FillsTheCounter_DrainsTheRobot_AndOpensTheExit()
    {
        Fresh();
        Start("Level_05");
        Run("stick 0.5 0", "wait 0.55", "stick 0 0", "hold y", "wait 2");
        // The pattern takes 010 to 099 over 100: after two seconds plugged in, the counter has
        // started and is not yet full.
        Assert.Matches(@"^0[1-9]\d / 100$", Text("numbers"));
        Run("wait 7");
        Assert.Equal(2.6f, Position("ExitDoor").y, 3);
        Assert.True(Find("ExitLight").audio.isPlaying);
        Assert.True(Find("ExitParticles").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Energy("WhiteBot") < 700f);
        var shown = new System.Collections.Generic.HashSet<bool>();
        // The loop checks before each Engine.Step, so over 30 frames the counter's text appears
        // and disappears at least once when the set holds both true and false.
        for (int i = 0; i < 30; i++, Engine.Step())
            shown.Add(Find("numbers") != null);
        Assert.Equal(2, shown.Count);
    }

    [Fact]
    public void EnergyTransfer_AwayFromAPoint_SendsEnergyToTheOtherRobot()
    {
        Fresh();
        Start("Level_05");
        // BlackBot starts at 500, so its gain and WhiteBot's loss while y is held show that energy
        // moves between them.
        Find("BlackBot").GetComponent<PlayerControl>().SetEnergy(500f);
        Run("hold y", "wait 1");
        Assert.True(Energy("WhiteBot") < 960f);
        Assert.True(Energy("BlackBot") > 530f);
        Run("release y");
        float black = Energy("BlackBot");
        Run("wait 1");
        // After y is released, BlackBot's energy holds still.
        Assert.Equal(black, Energy("BlackBot"));
    }

    [Fact]
    public void Hazards_SpikesKillWithTheirReason_AndTheLevelRestarts()
    {
        Fresh();
        Start("Level_05");
        // Teleporting to x -36 puts WhiteBot on the spikes; within 0.1 s the death is reported
        // with its reason and a ragdoll takes the robot's place.
        Teleport("WhiteBot", -36f);
        Run("wait 0.1");
        Assert.Equal("BOT_DIED:SPIKES", GA.API.Sent.events.Last());
        Assert.NotNull(Find("ragdoll(Clone)"));
        Assert.Null(Find("WhiteBot"));
        Run("wait 2");
        // Two seconds later the level has restarted: WhiteBot is back at x 0 with full energy.
        Assert.Equal(0f, Position("WhiteBot").x);
        Assert.Equal(1000f, Energy("WhiteBot"));

        // The ragdoll takes the pose of the robot that died, not of the other one.
        Find("BlackBot/robot/Armature/Root").transform.localPosition = new Vector3(0f, 0.3f, 0f);
        Teleport("BlackBot", -36f);
        Run("wait 0.1");
        Assert.Equal(0.3f, Find("ragdoll(Clone)/robot/Armature/Root").transform.localPosition.y);
    }

    [Fact]
    public void Finishing_SavesTheBestTime_UnlocksTheNextLevel_AndTheMenuShowsIt()
    {
        // The full version lets the finished level unlock the next one, so currentLevel goes from
        // 5 to 6.
        Fresh(("gameVersion", "FULL"), ("currentLevel", 5));
        Start("Level_05");
        Run("stick 0.5 0", "wait 0.55", "stick 0 0", "hold y", "wait 9", "release y", "stick 1 0", "wait 3");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
        int time = PlayerPrefs.GetInt("Level_05_bestScore1P");
        Assert.InRange(time, 10, 14);
        // No proxy was set, so the new best time stays unsubmitted.
        Assert.Equal("no", PlayerPrefs.GetString("Level_05_submitted1P"));
        Assert.Equal(6, PlayerPrefs.GetInt("currentLevel"));
        Assert.False(Find("lock_06").renderer.enabled);
        // The stick was left pushed right when the level ended, so it is released before the menu
        // is driven.
        Run("stick 0 0", "wait 1", "o", "wait 1.5", "left", "left");
        Assert.Equal("lock_05", Selected);
        Assert.Equal("00:" + time + " - YOU", Text("topScoreYOU"));
    }

    [Fact]
    public void TwoPlayers_EachRobotFollowsItsOwnPad()
    {
        Fresh(("numPlayers", 2));
        Start("Level_05", "2");
        Assert.Null(Find("SinglePlayerCamera"));
        // Each pad command picks which pad the following stick commands move, and both sticks are
        // set before the wait, so the robots move at the same time.
        Run("pad 1", "stick 1 0", "pad 2", "stick -1 0", "wait 0.3", "stick 0 0", "pad 1", "stick 0 0");
        Assert.True(Position("WhiteBot").x > 1f);
        Assert.True(Position("BlackBot").x < -3f);
    }

    [Fact]
    public void Machinery_PistonStopsWithItsCogsAndBar_AndAPlatformCarriesARobot()
    {
        Fresh();
        Start("Level_05");
        // endY is changed before the robot arrives, so the piston stops earlier in its travel.
        Find("piston").GetComponent<PistonControl>().endY = -3f;
        Teleport("WhiteBot", -31f);
        Run("wait 1");
        Assert.Equal(7.4f, Position("piston").y, 3);
        Assert.NotEqual(0f, Find("piston_cog1").transform.eulerAngles.z);
        Assert.NotEqual(0f, Find("engranaje").transform.eulerAngles.z);
        Assert.Equal(0.6f, Find("PistonBar").GetComponent<UISlider>().sliderValue, 2);
        // The robot's grandparent is the moving platform, and its x has moved past -30.5 from -31,
        // so the platform carries it.
        Assert.Equal("plataformaMovil", Find("WhiteBot").transform.parent.parent.name);
        Assert.True(Position("WhiteBot").x > -30.5f);
        Run("wait 4");
        // Debug.lines keeps every logged message, so the piston's stop can be matched by its text.
        Assert.Contains("Piston STOPPED", Debug.lines);
        float cog = Find("engranaje").transform.eulerAngles.z;
        Run("wait 1");
        // Once stopped, the cog's angle stays the same over a further second, and the piston bar
        // is gone.
        Assert.Equal(cog, Find("engranaje").transform.eulerAngles.z);
        Assert.Null(Find("PistonBar"));
    }
}

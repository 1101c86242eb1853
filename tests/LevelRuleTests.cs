/*
 * Runs level scenes through the Game test helpers and checks gameplay rules by what they leave
 * behind: analytics events, objects present or gone, positions, energy, animation clips and saved
 * preferences. Every scenario calls Fresh before Start, then moves the robots with Teleport or Run
 * command strings and steps time. The private helpers look up a robot's controller or model by
 * scene path and build death triggers, so hazards can be placed where the level has none. Many
 * checks read only the last entry of GA.API.Sent.events, so the order of steps before each check
 * matters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Game;

// The rules the levels' jobs rest on.
public class LevelRuleTests
{
    /// <summary>
    /// Used only on a robot the test expects to exist at that moment, such as WhiteBot before a
    /// death or after the respawn wait.
    /// </summary>
    private static PlayerControl Bot(string name) { return Find(name).GetComponent<PlayerControl>(); }
    /// <summary>
    /// The animation sits on the robot child, so clip checks such as jumpWall, ledgeGrab, hangOver
    /// and slide go through this path.
    /// </summary>
    private static Animation Model(string name) { return Find(name + "/robot").animation; }

    /// <summary>
    /// Builds a trigger collider tagged DeathZone at (x, y), with y defaulting to 0; the tests
    /// expect the object's name alone to pick the death reason reported.
    /// </summary>
    private static GameObject DeathZone(string name, float x, float y = 0f)
    {
        GameObject zone = Scenes.Make(name, null, x, y, typeof(AudioSource));
        zone.tag = "DeathZone";
        // As a trigger the zone reports overlaps instead of blocking, so a robot teleported onto
        // it ends up inside it.
        zone.AddComponent<Collider>().isTrigger = true;
        return zone;
    }

    [Fact]
    public void Die_NamesItsReason_ExplodesForBlades_AndLeavesARagdollOtherwise()
    {
        // Maps each zone name to the reason expected in the BOT_DIED event; xyz is not a known
        // hazard and is expected to report UNKNOWN.
        var reasons = new Dictionary<string, string>
        {
            { "pinchos_moviles", "HIDDEN_SPIKES" }, { "piston_trigger", "PISTON" }, { "filo", "GUILLOTINE" },
            { "machacadorDeathTrigger", "SMASHER" }, { "AscensorDeathTrigger", "ELEVATOR" }, { "trituradora", "SHREDDER" },
            { "xyz", "UNKNOWN" },
        };
        foreach (var pair in reasons)
        {
            // Each name gets a fresh state and level, so the previous death's ragdoll and events
            // do not leak into the next check.
            Fresh();
            Start("Level_05");
            // Zone at (30, 0.5) and WhiteBot teleported to x 30, so after a 0.1 s wait the robot
            // is inside it.
            DeathZone(pair.Key, 30f, 0.5f);
            Teleport("WhiteBot", 30f);
            Run("wait 0.1");
            Assert.Equal("BOT_DIED:" + pair.Value, GA.API.Sent.events.Last());
            // Only filo and machacadorDeathTrigger are expected to blow the robot up with no
            // ragdoll(Clone) left; the other names leave one, and WhiteBot is gone in every case.
            bool exploded = pair.Key == "filo" || pair.Key == "machacadorDeathTrigger";
            Assert.Equal(exploded, Find("ragdoll(Clone)") == null);
            Assert.Null(Find("WhiteBot"));
        }

        Fresh();
        Start("Level_05");
        // The cuchilla zone is parented to an object named engranajeCuchillas; with that parent
        // the death must report COG_BLADES and put Exploder at x 30, where the robot died.
        DeathZone("cuchilla", 30f).transform.parent = Scenes.Make("engranajeCuchillas", null, 30f, 0).transform;
        Teleport("WhiteBot", 30f);
        Run("wait 0.1");
        Assert.Equal("BOT_DIED:COG_BLADES", GA.API.Sent.events.Last());
        Assert.Equal(30f, Position("Exploder").x);

        Fresh();
        Start("Level_05");
        // The same elevator trigger at y -0.5 instead of 0.5: after 0.5 s WhiteBot must still
        // exist, so at this height the zone is expected not to kill.
        DeathZone("AscensorDeathTrigger", 30f, -0.5f);
        Teleport("WhiteBot", 30f);
        Run("wait 0.5");
        Assert.NotNull(Find("WhiteBot"));
    }

    [Fact]
    public void Die_FromRunningOrSendingTheLastEnergy_SaysSo()
    {
        Fresh();
        Start("Level_05");
        // Energy 0.6 must be spent by a single run input, reported as RUNNING; later 10 must run
        // out while Y is held for 0.5 s, reported as SENDING_ENERGY.
        Bot("WhiteBot").SetEnergy(0.6f);
        Run("stick 1 0", "stick 0 0");
        Assert.Equal("BOT_DIED:RUNNING", GA.API.Sent.events.Last());
        // The 2 s wait gives time for a robot named WhiteBot to be back before its energy is set
        // again.
        Run("wait 2");
        Bot("WhiteBot").SetEnergy(10f);
        Run("hold y", "wait 0.5", "release y");
        Assert.Equal("BOT_DIED:SENDING_ENERGY", GA.API.Sent.events.Last());
        Assert.Null(Find("WhiteBot"));
    }

    [Fact]
    public void PluginPointCounter_KeepsThreeDigitsUntilTheNeededEnergy()
    {
        Fresh();
        Start("Level_05");
        // Before any transfer the counter shows 000 of the needed 100, already padded to three
        // digits.
        Assert.Equal("000 / 100", Text("numbers"));
        // At x 3 holding Y is expected to start sending energy into the plug point.
        Teleport("WhiteBot", 3f);
        Run("hold y");
        var texts = new List<string>();
        for (int i = 0; i < 500; i++)
        {
            Engine.Step();
            // Text is sampled only on steps where numbers is found, and the last sample must be
            // 100 / 100.
            if (Find("numbers"))
                texts.Add(Text("numbers"));
        }
        // Every sample must be exactly three digits, so 5 and 15 have to appear as 005 and 015.
        Assert.All(texts, t => Assert.Matches(@"^\d{3} / 100$", t));
        Assert.Contains("005 / 100", texts);
        Assert.Contains("015 / 100", texts);
        Assert.Equal("100 / 100", texts.Last());
    }

    [Fact]
    public void BestTime_IsKeptOnlyWhenLower_AndTheNextLevelOnlyWhenHigher()
    {
        // Level 05 already has best score 0, submitted yes and currentLevel 10, so finishing it
        // must leave all three unchanged.
        Fresh(("gameVersion", "FULL"), ("currentLevel", 10), ("Level_05_bestScore1P", 0), ("Level_05_submitted1P", "yes"));
        Start("Level_05");
        Teleport("WhiteBot", 8f);
        Run("wait 0.1");
        // Once WhiteBot reaches the exit at x 8, control passes to BlackBot, and the u command
        // must not switch back.
        Assert.Equal(Find("BlackBot"), Common.activeBot);
        Run("u");
        Assert.Equal(Find("BlackBot"), Common.activeBot);
        Teleport("BlackBot", 8f);
        Run("wait 2");
        Assert.Equal(0, PlayerPrefs.GetInt("Level_05_bestScore1P"));
        Assert.Equal("yes", PlayerPrefs.GetString("Level_05_submitted1P"));
        Assert.Equal(10, PlayerPrefs.GetInt("currentLevel"));

        // Level 28 with a best of 100: finishing after about a second must store 1, reset
        // submitted to no, name the score YOU, and leave currentLevel at 28.
        Fresh(("gameVersion", "FULL"), ("currentLevel", 28), ("Level_28_bestScore1P", 100), ("Level_28_submitted1P", "yes"));
        Start("Level_28");
        Run("wait 1");
        Teleport("WhiteBot", 8f);
        Teleport("BlackBot", 8f);
        Run("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Level_28_bestScore1P"));
        Assert.Equal("no", PlayerPrefs.GetString("Level_28_submitted1P"));
        Assert.Equal("YOU", PlayerPrefs.GetString("Level_28_bestScoreName1P"));
        Assert.Equal(28, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void Walls_LedgesAndRamps_WallJumpHangClimbDropAndSlide()
    {
        Fresh();
        Start("Level_05");
        // At x -37, holding left and jumping twice must play jumpWall with the camera at x -35,
        // and after 0.2 s the robot must not have passed x -37.5.
        Teleport("WhiteBot", -37f);
        Run("stick -1 0", "o", "o");
        Assert.True(Model("WhiteBot").IsPlaying("jumpWall"));
        Assert.Equal(-35f, Position("SinglePlayerCamera").x);
        Run("wait 0.2");
        Assert.True(Position("WhiteBot").x > -37.5f);

        Fresh();
        Start("Level_05");
        // At x -37.7 one jump must leave the robot hanging at y 1.1 in ledgeGrab, and pushing
        // right must climb with hangOver and cost energy.
        Teleport("WhiteBot", -37.7f);
        Run("o", "wait 0.3");
        Assert.Equal(1.1f, Position("WhiteBot").y, 2);
        Assert.True(Model("WhiteBot").IsPlaying("ledgeGrab"));
        float energy = Energy("WhiteBot");
        Run("stick 1 0");
        Assert.True(Model("WhiteBot").IsPlaying("hangOver"));
        Assert.True(Energy("WhiteBot") < energy);
        Run("stick 0 0");
        // Action1 on the first device is set held for one step only, so the robot must rise above
        // 1.2 then and settle back to 1.1 after release.
        InControl.InputManager.Devices[0].Action1.SetState(true);
        Engine.Step();
        Assert.True(Position("WhiteBot").y > 1.2f);
        Run("release o", "wait 0.5");
        Assert.Equal(1.1f, Position("WhiteBot").y, 2);
        // Pushing down from the ledge must drop the robot to the floor at y 0.
        Run("stick 0 -1", "stick 0 0", "wait 1");
        Assert.Equal(0f, Position("WhiteBot").y);

        Fresh();
        Start("Level_05");
        // At x -31.9 moving left must start the slide clip together with slideSFX.
        Teleport("WhiteBot", -31.9f);
        Run("stick -1 0");
        Assert.True(Model("WhiteBot").IsPlaying("slide"));
        Assert.True(Bot("WhiteBot").slideSFX.isPlaying);
    }

    [Fact]
    public void HurtsAndPickUps_LaserAcidMagnet_PowerUpTile_AndTheRedButton()
    {
        Fresh();
        Start("Level_05");
        // Within 2.5 s at x -20 the robot must become a child of iman, turned 90 degrees about z,
        // with BOT_HURT:MAGNET and lost energy; 2 s later it is released upright.
        Teleport("WhiteBot", -20f);
        Run("wait 2.5");
        Assert.Equal("iman", Find("WhiteBot").transform.parent.name);
        Assert.Equal(90f, Find("WhiteBot").transform.eulerAngles.z);
        Assert.Equal("BOT_HURT:MAGNET", GA.API.Sent.events.Last());
        Assert.True(Energy("WhiteBot") < 995f);
        Run("wait 2");
        Assert.Null(Find("WhiteBot").transform.parent);
        Assert.Equal(0f, Find("WhiteBot").transform.eulerAngles.z);
        // Energy is reset to 1000 so each hazard's loss can be checked by range: the laser at -14
        // leaves 870 to 874, then acid at -12 leaves 830 to 842 with smoke playing.
        Bot("WhiteBot").SetEnergy(1000f);
        Teleport("WhiteBot", -14f);
        Run("wait 0.1");
        Assert.Equal("BOT_HURT:LASER", GA.API.Sent.events.Last());
        Assert.InRange(Energy("WhiteBot"), 870f, 874f);
        Teleport("WhiteBot", -12f);
        Run("wait 1");
        Assert.Equal("BOT_HURT:ACID", GA.API.Sent.events.Last());
        Assert.True(Find("WhiteBot/smokeParticles").GetComponent<ParticleSystem>().isPlaying);
        Assert.InRange(Energy("WhiteBot"), 830f, 842f);
        // The pickup at -6 must refill to exactly 1000 and remove powerUp; from 500, the spot at
        // -4 must add exactly 10.
        Teleport("WhiteBot", -6f);
        Run("wait 1");
        Assert.Equal(1000f, Energy("WhiteBot"));
        Assert.Null(Find("powerUp"));
        Bot("WhiteBot").SetEnergy(500f);
        Teleport("WhiteBot", -4f);
        Run("wait 0.1");
        Assert.Equal(510f, Energy("WhiteBot"));
        // Standing at -8 for 2 s must raise PrisonDoor to y 8 with its sound playing.
        Teleport("WhiteBot", -8f);
        Run("wait 2");
        Assert.Equal(8f, Position("PrisonDoor").y, 3);
        Assert.True(Find("PrisonDoor").audio.isPlaying);
    }

    [Fact]
    public void Machinery_FanPlateTreadmillPlatform_CarryLiftAndMoveTheirParts()
    {
        Fresh();
        Start("Level_05");
        bool shook = false;
        // The camera's private isShaking flag must be true on at least one of the first 150 steps;
        // the |= keeps any single true frame.
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            shook |= Field<bool>(Find("SinglePlayerCamera").GetComponent<CameraFollow>(), "isShaking");
        }
        Assert.True(shook);
        Assert.True(Find("plataforma").audio.isPlaying);
        // WhiteBot at -17 must be lifted above 0.5 while BlackBot at -10 holds puertaAutomatica at
        // local y -4.8847; moving BlackBot to -26 must bring it back to -1.14.
        Teleport("WhiteBot", -17f);
        Teleport("BlackBot", -10f);
        Run("wait 1");
        Assert.True(Position("WhiteBot").y > 0.5f);
        Assert.Equal(-4.8847f, Find("puertaAutomatica").transform.localPosition.y, 3);
        Teleport("BlackBot", -26f);
        Run("wait 1");
        Assert.Equal(-1.14f, Find("puertaAutomatica").transform.localPosition.y, 3);
        Assert.True(Position("BlackBot").x > -25f);
        Assert.True(Find("bateria").transform.eulerAngles.y > 100f);
        float platformY = Find("ascensor").transform.localPosition.y;
        // indicador tracks the ascensor height as y * 2.35 / 3 - 1.175, so a platform at 0 puts it
        // at -1.175 and one at 3 at 1.175.
        Assert.Equal(platformY * 2.35f / 3f - 1.175f, Find("indicador").transform.localPosition.y, 3);
        Assert.Null(Find("finishedParticles"));
    }

    [Fact]
    public void Presentation_SoundSafeZoneUiTouchFootstepsRagdollAndExploderDemo()
    {
        // tvMargin 0.1 is saved before start, so the camera rect must shrink to 0.1, 0.1, 0.8,
        // 0.8.
        Fresh(("tvMargin", 0.1f));
        Start("Level_05");
        Run("wait 1");
        AudioSource ambient = Find("ambientSound").audio;
        // Expected ambient volume is 1 - 2/9, about 0.778, with pan 0.3.
        Assert.Equal(1f - 2f / 9f, ambient.volume, 3);
        Assert.Equal(0.3f, ambient.pan, 3);
        Rect rect = Find("SinglePlayerCamera").camera.rect;
        // Rounding to three places keeps float noise from failing the exact comparison.
        Assert.Equal(new[] { 0.1f, 0.1f, 0.8f, 0.8f }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => (float)System.Math.Round(v, 3)));
        Camera cam = Find("SinglePlayerCamera").camera;
        // pixelWidth / 200 is half the screen width at 100 pixels per unit, so EnergyBars must sit
        // on the screen's left edge.
        Assert.Equal(cam.transform.position.x - cam.pixelWidth / 200f, Position("EnergyBars").x, 3);
        Assert.False(Find("crackedBox"));
        // By now crackedBox must be gone and the debug log must hold Exploding....
        Assert.Contains("Exploding...", Debug.lines);

        Vector3 c = cam.transform.position;
        TouchButton button = Find("JumpButton").GetComponent<TouchButton>();
        button.autoFire = true;
        // The touch is world point (0, -5) in screen pixels: the offset from the camera times 100
        // plus half the screen, where JumpButton must be hit.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(-c.x * 100f + cam.pixelWidth / 2, (-5f - c.y) * 100f + cam.pixelHeight / 2) } };
        Engine.Step();
        Assert.True(button.IsPressed());
        // An Ended touch must release the button on the next step.
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Engine.Step();
        Assert.False(button.IsPressed());

        // A footstep plays while standing, but after a jump the same call must stay silent.
        Player_SfxControl sfx = Find("WhiteBot/robot").GetComponent<Player_SfxControl>();
        sfx.PlayFootstep();
        Assert.True(sfx.footStepsSFX.isPlaying);
        Run("o");
        sfx.PlayFootstep();
        Assert.False(sfx.footStepsSFX.isPlaying);

        // BlackBot moved to z 0.4 at x -36; the resulting ragdoll(Clone) must still be at z 0.
        Find("BlackBot").transform.position = new Vector3(-36f, 0f, 0.4f);
        Run("wait 0.1");
        Assert.Equal(0f, Position("ragdoll(Clone)").z);
    }

    [Fact]
    public void OtherControls_TheFireTvRemotePlugsAndSwitches_AndTheJoystickRunsARobotWithNoPad()
    {
        Fresh();
        // With the device switched before start and one remote passed to Start, holding up at x 3
        // must send energy.
        Run("device FireTV");
        Start("Level_05", "1 Remote");
        Teleport("WhiteBot", 3f);
        // Pressing down must switch robots, so the stick then moves BlackBot past -2 while
        // WhiteBot stays at 3.
        Run("hold up", "wait 1");
        Assert.NotEqual("000 / 100", Text("numbers"));
        Run("release up", "hold down", "release down", "stick 1 0", "wait 0.3");
        Assert.True(Position("BlackBot").x > -2f);
        Assert.Equal(3f, Position("WhiteBot").x);

        Fresh();
        // Without the device switch, the same remote input must not send energy, so the counter
        // stays 000 / 100.
        Start("Level_05", "1 Remote");
        Teleport("WhiteBot", 3f);
        Run("hold up", "wait 1");
        Assert.Equal("000 / 100", Text("numbers"));

        Fresh();
        Start("Level_05", "0");
        // With no pad, dragging MoveJoystick by 20 must move WhiteBot right; a drag with no amount
        // must recentre the knob at local x 0 and stop WhiteBot.
        Run("drag MoveJoystick 20", "wait 0.5");
        Assert.True(Position("WhiteBot").x > 1f);
        float x = Position("WhiteBot").x;
        Run("drag MoveJoystick", "wait 0.5");
        Assert.Equal(0f, Find("MoveJoystick").transform.localPosition.x);
        Assert.Equal(x, Position("WhiteBot").x);
    }
}

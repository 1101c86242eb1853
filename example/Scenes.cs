// The host's part of what Unity does: the scene builders. Each makes the objects the game's scripts find or are
// handed, by the names they use. The art is missing: plain objects, no meshes.
using System;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        // Each level name from Level_01 to Level_28 uses the same builder, and "00" pads the
        // number to two digits. Controls builds an empty scene.
        Engine.RegisterScene("Launcher", Launcher);
        Engine.RegisterScene("Main_Menu", MainMenu);
        Engine.RegisterScene("Controls", () => { });
        for (int i = 1; i <= 28; i++)
            Engine.RegisterScene("Level_" + i.ToString("00"), Level);
    }

    // An object from a name, a parent, a position and components.
    public static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
    {
        // The position is local: with no rotation or scale set, a child's world position is its
        // parent's plus x and y. z is always 0.
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0f);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    private static T Make<T>(string name, GameObject parent, float x, float y, params Type[] components) where T : Component
    {
        // T is added after the listed components and is the value returned, so callers can
        // configure it directly.
        return Make(name, parent, x, y, components).AddComponent<T>();
    }

    private static GameObject Trigger(string name, GameObject parent, float x, float y, string tag, float width, float height, params Type[] components)
    {
        GameObject go = Make(name, parent, x, y, components);
        go.tag = tag;
        // Each trigger gets a trigger collider of width by height by 1, plus the tag that game
        // scripts compare against.
        Collider c = go.AddComponent<Collider>();
        c.isTrigger = true;
        c.size = new Vector3(width, height, 1f);
        return go;
    }

    private static T Button<T>(string name, GameObject parent, float x, float y, GameObject target = null, string message = null) where T : Component
    {
        GameObject go = Make(name, parent, x, y);
        // Only buttons given a target get a UIButtonMessage, which sends the named message to that
        // target; the rest are plain selectables.
        if (target != null)
        {
            UIButtonMessage m = go.AddComponent<UIButtonMessage>();
            m.target = target;
            m.functionName = message;
        }
        return go.AddComponent<T>();
    }

    private static void Link(UIButtonKeys up, UIButtonKeys down)
    {
        // Links are two-way, so moving down and then back up returns to the same button.
        up.selectOnDown = down;
        down.selectOnUp = up;
    }

    private static void Launcher()
    {
        var launcher = Make<ResolutionSelectionControl>("Launcher", null, 0, 0);
        Make("Camera", null, 0, 0, typeof(Camera), typeof(UICamera));
        launcher.resolutionList = Make<UIPopupList>("ResolutionList", null, 0, 2);
        var checkboxes = new UICheckbox[4];
        string[] names = { "FullScreen_ON", "FullScreen_OFF", "ShowAtLaunch_ON", "ShowAtLaunch_OFF" };
        for (int i = 0; i < 4; i++)
        {
            // The group is made for the first checkbox of each pair and found again for the
            // second: FullScreen at y 0 and ShowAtLaunch at y -2. ?? works here because Find
            // returns a real null when nothing matches.
            GameObject group = GameObject.Find(i < 2 ? "FullScreen" : "ShowAtLaunch") ?? Make(i < 2 ? "FullScreen" : "ShowAtLaunch", null, 0, -i);
            // ON sits at x 0 and OFF at x 1 inside its group, and the group is the radio root, so
            // each pair acts as one radio set.
            checkboxes[i] = Make<UICheckbox>(names[i], group, i % 2, 0);
            checkboxes[i].radioButtonRoot = group.transform;
            checkboxes[i].eventReceiver = launcher.gameObject;
            checkboxes[i].functionName = i < 2 ? "SwitchFullScreen" : "SwitchShowAtLaunch";
        }
        // Index 1 is FullScreen_OFF and index 2 is ShowAtLaunch_ON, so these two start checked.
        checkboxes[1].isChecked = checkboxes[2].isChecked = true;
        launcher.checkbox_fs_ON = checkboxes[0];
        launcher.checkbox_fs_OFF = checkboxes[1];
        launcher.checkbox_sal_ON = checkboxes[2];
        launcher.checkbox_sal_OFF = checkboxes[3];
        Button<UIButtonKeys>("StartButton", null, 0, -3, launcher.gameObject, "StartGame");
    }

    private static void MainMenu()
    {
        var ui = Make<MainMenu_UiControl>("MENU", null, 0, 0);
        GameObject menu = ui.gameObject;
        menu.AddComponent<OuyaNgui_customInput>();
        ui.cam = Make("Camera", null, -0.85f, 12.4f, typeof(Camera), typeof(UICamera));
        // Make sets only x and y, with z at 0, so the camera's z of -15.35 is set afterward
        // through its world position.
        ui.cam.transform.position = new Vector3(-0.85f, 12.4f, -15.35f);
        ui.cam2 = Make("Camera2", null, 0, 0, typeof(Camera), typeof(UICamera));
        ui.leftTrapdoor = Make("leftTrapdoor", null, -1.5f, 3, typeof(Renderer));
        ui.rightTrapdoor = Make("rightTrapdoor", null, 1.5f, 3, typeof(Renderer));
        ui.levelSelector = Make("LevelSelector", null, 0, 0);
        ui.gpgManager = Make<GPGManager>("GPGManager", null, 0, 0);
        Make("ScoresManager", null, 0, 0, typeof(ScoresManager));

        string[] mainNames = { "PLAY", "BUY", "CONF", "CREDITS", "EXIT" };
        string[] mainMessages = { "GoToLevelSelection", "GoToBuy", "GoToConf", "GoToCredits", "ShowExitDialog" };
        var main = new UIButtonKeys[5];
        for (int i = 0; i < 5; i++)
        {
            // The buttons step down by 0.7 from y 13.5: PLAY 13.5, BUY 12.8, CONF 12.1, CREDITS
            // 11.4 and EXIT 10.7. Each sends its message to the MENU object.
            main[i] = Button<UIButtonKeys>(mainNames[i], null, -1f, 13.5f - 0.7f * i, menu, mainMessages[i]);
            GameObject label = Make(mainNames[i] + "_text", main[i].gameObject, 0, 0, typeof(TextMesh));
            label.GetComponent<TextMesh>().text = mainNames[i];
            // The text child is made first so that scaleOnSelect can be given it as its target.
            main[i].gameObject.AddComponent<scaleOnSelect>().target = label;
            // Only neighbours are linked, so up from PLAY and down from EXIT lead nowhere.
            if (i > 0)
                Link(main[i - 1], main[i]);
        }
        ui.signInPlane = Make("signInPlane", null, -3, 13, typeof(Renderer), typeof(UIButtonKeys));
        ui.signInSelector = Make("signInSelector", null, -3, 13);
        ui.achievPlane = Make("achievPlane", null, -3, 12, typeof(Renderer), typeof(UIButtonKeys));
        ui.achievSelector = Make("achievSelector", null, -3, 12);
        ui.giftizPlane = Make("giftizPlane", null, -3, 11, typeof(Renderer), typeof(UIButtonKeys));
        ui.giftizSelector = Make("giftizSelector", null, -3, 11);
        foreach (UIButtonKeys b in main)
            b.selectOnLeft = ui.signInPlane.GetComponent<UIButtonKeys>();
        ui.signInTexture = new Texture();
        ui.signOutTexture = new Texture();
        ui.achievTexture = new Texture();
        ui.giftizNakedTexture = new Texture();
        ui.giftizBadgeTexture = new Texture();
        ui.giftizWarningTexture = new Texture();

        ui.notificationBar = Make("NotificationBar", null, 0, 15);
        ui.notificationText = Make<TextMesh>("NotificationText", ui.notificationBar, 0, 0);
        ui.buttonTips = Make("ButtonTips", null, 0, 10);
        ui.panelClosing = Make("PanelClosing", null, 0, 12);
        ui.panelPopUp = Make("PanelPopUp", null, 0, 12);
        ui.popUpLabel = Make<UILabel>("PopUpLabel", ui.panelPopUp, 0, 0);
        // okButtonPopUp is a child of PanelPopUp, so it follows that panel's position and active
        // state.
        Button<UIButtonKeys>("okButtonPopUp", ui.panelPopUp, 0, -1, menu, "HidePopUp");
        ui.panelConfirmExit = Make("PanelConfirmExit", null, 0, 12);
        var yes = Button<UIButtonKeys>("yesButton", ui.panelConfirmExit, -1, 0, menu, "GoToExit");
        var no = Button<UIButtonKeys>("noButton", ui.panelConfirmExit, 1, 0, menu, "HideExitDialog");
        // The yes and no buttons are linked only horizontally.
        yes.selectOnRight = no;
        no.selectOnLeft = yes;
        var nameInput = Make<UI_InputFocusClear>("NameInput", null, 0, 11);
        // The UIInput sits on the same object and is also stored in the focus-clearing component's
        // field.
        nameInput.inputField = nameInput.gameObject.AddComponent<UIInput>();
        Button<UIButtonKeys>("nextButton", null, 0, 10.5f);

        // Options, top to bottom; ConfigureMenus relinks them when the TV margin is hidden.
        string[] levels = { "FPS_LEVEL", "GRAPHIC_LEVEL", "TV_MARGIN", "BRIGHTNESS_LEVEL", "SFX_LEVEL" };
        string[] sliders = { "Fps_Slider", "Graphic_Slider", "TV_Slider", "Brightness_Slider", "SFX_Slider" };
        string[] bars = { "FPS_bar", "GRAPHIC_bar", "TV_bar", "BRIGHTNESS_bar", "SFX_bar" };
        string[] handlers = { "OnFpsSliderChange", "OnGraphicSliderChange", "OnTvSliderChange", "OnBrightnessSliderChange", "OnSfxSliderChange" };
        // The step counts follow the order of the names above: 5 for FPS, 3 for graphics and 11
        // for each of the other three.
        int[] steps = { 5, 3, 11, 11, 11 };
        var optionKeys = new UIButtonKeys[6];
        var optionSliders = new UISlider[5];
        for (int i = 0; i < 5; i++)
        {
            // The rows go down by 0.6 from y 21: 21, 20.4, 19.8, 19.2 and 18.6, with BACK below
            // them at 18.
            GameObject level = Make(levels[i], null, -0.85f, 21f - 0.6f * i);
            optionSliders[i] = Make<UISlider>(sliders[i], level, 0, 0);
            optionSliders[i].eventReceiver = menu;
            optionSliders[i].functionName = handlers[i];
            optionSliders[i].numberOfSteps = steps[i];
            // The slider object itself carries the UIButtonKeys, so key navigation lands on the
            // slider.
            optionKeys[i] = optionSliders[i].gameObject.AddComponent<UIButtonKeys>();
            Make(bars[i], level, 1, 0);
            if (i > 0)
                Link(optionKeys[i - 1], optionKeys[i]);
        }
        optionKeys[5] = Button<UIButtonKeys>("BACK", null, -0.85f, 18f, menu, "SaveOptionsAndGoToStart");
        Link(optionKeys[4], optionKeys[5]);
        ui.fpsSlider = optionSliders[0];
        ui.graphicSlider = optionSliders[1];
        ui.tvSlider = optionSliders[2];
        ui.brightnessSlider = optionSliders[3];
        ui.sfxSlider = optionSliders[4];

        Button<UIButtonKeys>("CREDITSBACK", null, -15.82f, 12f, menu, "GoToStart");
        Make("CREDITSBACK_arrow", null, -15.82f, 12f, typeof(Renderer));
        ui.creditsText = Make<TextMesh>("CreditsText", null, -15.82f, 13.3f);

        // Level selection: 28 locks in four rows of seven, the players plate below, START and BACK_LS on the right.
        var plate = Make<UIButtonKeysLevelSelection>("MENU_numPlayersPlate", null, -0.85f, 1.5f);
        Make<TextMesh>("NumOfPlayers_text", plate.gameObject, 0, 0).text = "1 PLAYER";
        Make("MultiplayerNotice", null, -0.85f, 1f);
        var start = Button<UIButtonKeysLevelSelection>("START", null, 3.5f, 4.5f, menu, "LoadLevel");
        var backLS = Button<UIButtonKeysLevelSelection>("BACK_LS", null, 3.5f, 3.5f, menu, "GoToStart");
        // START and BACK_LS point to each other both up and down, so either direction toggles
        // between them.
        start.selectOnUp = start.selectOnDown = backLS;
        backLS.selectOnUp = backLS.selectOnDown = start;
        // Size 29 leaves index 0 unused, so each index equals its level number.
        var locks = new UIButtonKeysLevelSelection[29];
        for (int i = 1; i <= 28; i++)
        {
            // There are seven locks per row, with x from -4 to 2 and rows 0.8 apart starting at y
            // 6. For lock_09, 8 % 7 = 1 gives x -3 and 8 / 7 = 1 gives y 5.2.
            locks[i] = Make<UIButtonKeysLevelSelection>("lock_" + i.ToString("00"), null, -4f + (i - 1) % 7, 6f - 0.8f * ((i - 1) / 7), typeof(Renderer));
            locks[i].gameObject.AddComponent<UIButton_LevelSelector>().menuScript = ui;
        }
        for (int i = 1; i <= 28; i++)
        {
            // Left and right follow the numbers, so left from the first lock of a row goes to the
            // last lock of the row above. lock_01 goes left to the plate, and lock_28 has no
            // right. Up from the top row leads nowhere, and down from the bottom row (locks 22 to
            // 28) goes to the plate.
            locks[i].selectOnLeft = i > 1 ? locks[i - 1] : plate;
            locks[i].selectOnRight = i < 28 ? locks[i + 1] : null;
            locks[i].selectOnUp = i > 7 ? locks[i - 7] : null;
            locks[i].selectOnDown = i <= 21 ? locks[i + 7] : plate;
        }
        // Up from the plate goes to lock_22, the first lock of the bottom row.
        plate.selectOnUp = locks[22];
        plate.selectOnRight = start;
        start.selectOnLeft = plate;
        foreach (string name in new[] { "topScore1", "topScore2", "topScore3", "topScoreYOU" })
            Make<TextMesh>(name, null, 2f, 3f);
        ui.topScoresPlayer1Icon = Make("topScoresPlayer1Icon", null, 1.5f, 3f);
        ui.topScoresPlayer2Icon = Make("topScoresPlayer2Icon", null, 1.5f, 3f);
        ui.yourScorePlayer1Icon = Make("yourScorePlayer1Icon", null, 1.5f, 2f);
        ui.yourScorePlayer2Icon = Make("yourScorePlayer2Icon", null, 1.5f, 2f);

        // The menu robot falls onto the floor.
        var menuBot = Make<PlayerControl_MainMenu>("MenuBot", null, 4f, 3f, typeof(CharacterController));
        // Robot returns the model root, whose transform becomes the menu bot's 3D model.
        menuBot.player_3Dmodel = Robot(menuBot.gameObject).transform;
    }

    // The model "robot": plug_A, plug_B and Armature/Root.
    private static GameObject Robot(GameObject parent)
    {
        GameObject model = Make("robot", parent, 0, 0, typeof(Animation));
        Make("plug_A", model, 0, 0, typeof(Renderer));
        Make("plug_B", model, 0, 0, typeof(Renderer));
        // Root is nested as Armature/Root and carries a Rigidbody.
        Make("Root", Make("Armature", model, 0, 0), 0, 0, typeof(Rigidbody));
        return model;
    }

    // One small test level for all 28. The robots start on the floor (y = 0) and walk along x.
    private static void Level()
    {
        var common = Make<Common>("Global", null, 0, 0);
        Make("PanelPluginPoint", null, 0, 20);
        Make("Exploder", null, 0, 0, typeof(ExploderObject));
        var gpg = Make<GPGManager>("GPGManager", null, 0, 0);
        Make("DEBUG", null, 0, 0, typeof(GUIText));
        var joystick = Make("MoveJoystick", null, 0, 0, typeof(UIDragableObject_Recenter));
        var cameras = new GameObject[3];
        string[] cameraNames = { "SinglePlayerCamera", "MultiplayerCameraL", "MultiplayerCameraR" };
        for (int i = 0; i < 3; i++)
        {
            // The three cameras start at the same spot, and each follows within x -35 to 15 and up
            // to y 10.
            cameras[i] = Make(cameraNames[i], null, 0, 1, typeof(Camera), typeof(Cam_AdjustToSafeZone));
            var follow = cameras[i].AddComponent<CameraFollow>();
            follow.minX = -35f;
            follow.maxX = 15f;
            follow.maxY = 10f;
        }
        cameras[0].tag = "MainCamera";
        // The two multiplayer cameras split the screen into left and right halves, and both set
        // halfW.
        cameras[1].camera.rect = new Rect(0f, 0f, 0.5f, 1f);
        cameras[2].camera.rect = new Rect(0.5f, 0f, 0.5f, 1f);
        cameras[1].GetComponent<Cam_AdjustToSafeZone>().halfW = cameras[2].GetComponent<Cam_AdjustToSafeZone>().halfW = true;

        GameObject ragdoll = Make("ragdoll", null, 0, 0, typeof(RagdollControl));
        // The ragdoll gets its own robot model before it is passed to Engine.Prefab. Both bots
        // refer to this one object as their ragdoll prefab.
        ragdoll.GetComponent<RagdollControl>().robot_3Dmodel = Robot(ragdoll).transform;
        Engine.Prefab(ragdoll);

        foreach (string botName in new[] { "WhiteBot", "BlackBot" })
        {
            // WhiteBot starts at x 0 and BlackBot 2 units to its left; both carry the Player tag.
            GameObject bot = Make(botName, null, botName == "WhiteBot" ? 0f : -2f, 0, typeof(CharacterController));
            bot.tag = "Player";
            // Ceiling uses this height to find a bot's top.
            bot.GetComponent<CharacterController>().height = 1.91f;
            var pc = bot.AddComponent<PlayerControl>();
            GameObject model = Robot(bot);
            pc.bot3Dmodel = model.transform;
            var sfx = model.AddComponent<Player_SfxControl>();
            sfx.botController = bot.GetComponent<CharacterController>();
            Make("shadowProyector", bot, 0, 0, typeof(Projector));
            pc.botRagdollPrefab = ragdoll;
            // The bot name in these object names keeps the two bots' bars apart when they are
            // looked up by name.
            pc.energyBar = Make<UISlider>("EnergyBar_" + botName, null, 0, 0);
            pc.energySprite = Make<UISprite>("EnergySprite_" + botName, pc.energyBar.gameObject, 0, 0);
            pc.moveJoystick = joystick;
            GameObject sounds = Make("sounds", bot, 0, 0);
            // The footstep source is shared between PlayerControl and Player_SfxControl. The other
            // four sounds each get their own AudioSource on the same child.
            pc.footStepSFX = sfx.footStepsSFX = sounds.AddComponent<AudioSource>();
            pc.jumpSFX = sounds.AddComponent<AudioSource>();
            pc.jumpLandSFX = sounds.AddComponent<AudioSource>();
            pc.slideSFX = sounds.AddComponent<AudioSource>();
            pc.deathByPistonSFX = sounds.AddComponent<AudioSource>();
            pc.singlePlayerCam = cameras[0];
            pc.multiPlayerCamL = cameras[1];
            pc.multiPlayerCamR = cameras[2];
            pc.smokeParticles = Make<ParticleSystem>("smokeParticles", bot, 0, 0);
            pc.energyOutParticles = Make<ParticleSystem>("energyOutParticles", bot, 0, 1);
            pc.energyInParticles = Make<ParticleSystem>("energyInParticles", bot, 0, 1);
            pc.gpgManager = gpg;
        }
        // "WhiteBot/robot" is a path lookup that relies on Robot naming its model "robot" under
        // each bot. Camera 1 follows WhiteBot and camera 2 follows BlackBot.
        cameras[0].GetComponent<CameraFollow>().target = GameObject.Find("WhiteBot/robot").transform;
        cameras[1].GetComponent<CameraFollow>().target = GameObject.Find("WhiteBot/robot").transform;
        cameras[2].GetComponent<CameraFollow>().target = GameObject.Find("BlackBot/robot").transform;

        // To the right: the recharge point, the exit door (a wall until it rises) and the Finish.
        var point = Trigger("RechargePoint", null, 3f, 0, "Recharge", 1.5f, 2f).AddComponent<PluginPoint>();
        point.neededEnergy = 100f;
        point.numbers = Make<TextMesh>("numbers", point.gameObject, 0, 2);
        // The door is at x 6 with a Wall of default height 2.5, between the recharge point at x 3
        // and the Finish at x 8.
        point.exitDoor = Make("ExitDoor", null, 6f, 0);
        point.exitDoor.AddComponent<Wall>();
        point.exitLight = Make("ExitLight", null, 6f, 3f, typeof(AudioSource));
        point.exitParticles = Make<ParticleSystem>("ExitParticles", null, 6f, 3f);
        Trigger("Finish", null, 8f, 0, "Finish", 1f, 2f);

        // To the left: tile, power-up, red button, pressure plate, acid, laser, fan, magnet, treadmill, platform,
        // spikes, a ledge and a wall.
        Trigger("baldosa", null, -4f, 0, "Untagged", 0.8f, 1f, typeof(Renderer), typeof(BaldosaControl))
            .GetComponent<BaldosaControl>().lightParticles = Make<ParticleSystem>("lightParticles", null, -4f, 0);
        Trigger("powerUp", null, -6f, 0.5f, "PowerUp", 0.8f, 1f, typeof(AudioSource));
        Trigger("RedButton", null, -8f, 0, "RedButton", 0.8f, 1f);
        common.prisonDoor = Make("PrisonDoor", null, -9f, 5f, typeof(AudioSource));
        var plate = Trigger("botonCuadrado", null, -10f, 0, "Untagged", 0.8f, 1f).AddComponent<SquaredButtonControl>();
        plate.targetObject = Make("puertaAutomatica", null, -10f, 5f, typeof(AudioSource));
        Trigger("liquido", null, -12f, 0, "DangerZone", 1f, 1f, typeof(AudioSource));
        Trigger("Laser", null, -14f, 0.5f, "Laser", 0.5f, 2f, typeof(AudioSource));
        var fan = Trigger("ventilador", null, -17f, 3f, "AirStream", 1.5f, 6f).AddComponent<VentiladorControl>();
        fan.helix = Make("helix", fan.gameObject, 0, -3f);
        fan.upForce = 60f;
        fan.rotSpeed = 360f;
        var magnet = Make<MagnetControl>("iman", null, -22f, 0, typeof(AudioSource));
        // imanBody sits 3 above the magnet and acts as a Ceiling. Its trigger lies 1.5 below that,
        // at world (-22, 1.5), and is 1.5 wide and 4 high.
        magnet.magnetTrigger = Trigger("magnetTrigger", Make("imanBody", magnet.gameObject, 0, 3f, typeof(Ceiling)), 0, -1.5f, "Magnet", 1.5f, 4f).collider;
        magnet.magnetParticles = Make<ParticleSystem>("magnetParticles", magnet.gameObject, 0, 0);
        magnet.magnetSFX = magnet.audio;
        magnet.leftX = -22f;
        // The magnet moves between x -22 and -20 at speed 1 each way and rests 2 seconds at each
        // end.
        magnet.rightX = -20f;
        magnet.speedForward = magnet.speedBackward = 1f;
        magnet.restTimeL = magnet.restTimeR = 2f;
        GameObject treadmill = Trigger("cintaTransportadora", null, -26f, 0, "Treadmill", 3f, 1f);
        // The belt is a child of the treadmill trigger, with rightX 1, speed 2 and looping on.
        var belt = Make<SlidingObjectControl>("cinta", treadmill, 0, 0, typeof(Renderer), typeof(AudioSource));
        belt.rightX = 1f;
        belt.speedForward = 2f;
        belt.isLoop = true;
        // The moving trigger is a child of plataformaMovil at x -31. It has rightX 2, speed 1 each
        // way, 1-second rests, shake forces of 0.2 and audio at the RB end.
        var platform = Trigger("plataforma", Make("plataformaMovil", null, -31f, 0), 0, 0, "MovingPlatform", 2f, 1f,
            typeof(Renderer), typeof(AudioSource)).AddComponent<SlidingObjectControl>();
        platform.rightX = 2f;
        platform.speedForward = platform.speedBackward = 1f;
        platform.restTimeLT = platform.restTimeRB = 1f;
        platform.shake = platform.playAudioOnRB = true;
        platform.shakeForceX = platform.shakeForceY = 0.2f;
        // The ramp's width of 2 covers x -34 to -32.
        Make<Ramp>("rampa", null, -33f, 0).tag = "Ramp";
        Trigger("pinchos", null, -36f, 0, "DeathZone", 1f, 1f, typeof(AudioSource));
        Trigger("ledge", null, -37.5f, 3f, "Ledge", 0.6f, 1f);
        // A wall 10 high at x -38.2 closes the far left end.
        Make<Wall>("wall", null, -38.2f, 0).height = 10f;

        // Up above, out of the robots' way: the piston, the machinery and the sounds.
        var piston = Make<PistonControl>("piston", Make("pistonBase", null, 10f, 10f), 0, -2f);
        piston.endY = -4f;
        piston.speed = 0.5f;
        GameObject pistonSounds = Make("pistonSounds", piston.gameObject, 0, 0);
        piston.ambientSFX = pistonSounds.AddComponent<AudioSource>();
        piston.pistonSFX = pistonSounds.AddComponent<AudioSource>();
        piston.pistonStopSFX = pistonSounds.AddComponent<AudioSource>();
        piston.pistonGUI = Make<UISlider>("PistonBar", null, 0, 0);
        Trigger("piston_trigger", piston.gameObject, 0, -1f, "DeathZone", 1f, 1f);
        Make("piston_cog1", null, 9f, 9f);
        Make("piston_cog2", null, 11f, 9f);
        var cog = Make<CogControl>("engranaje", null, 12f, 9f);
        cog.tag = "SceneryCog";
        cog.speed = 1f;
        Make("bateria", null, 14f, 9f, typeof(batteryControl));
        // The elevator sits at its base, (16, 5), with topY 3 and speed 1 each way.
        var elevator = Make<SlidingObjectControl>("ascensor", Make("ascensorBase", null, 16f, 5f), 0, 0, typeof(Renderer));
        elevator.topY = 3f;
        elevator.speedForward = elevator.speedBackward = 1f;
        var indicator = Make<indicadorAscensorControl>("indicadorAscensor", null, 17f, 9f);
        indicator.indicador = Make("indicador", indicator.gameObject, 0, 0);
        indicator.plataforma = elevator.gameObject;
        // Make<SoundControl> adds the AudioSource first, so .audio finds it.
        Make<SoundControl>("ambientSound", null, 3f, 2f, typeof(AudioSource)).audio.maxDistance = 10f;
        Make<UI_positioning>("EnergyBars", null, 0, 0).cam = cameras[0].camera;
        Trigger("JumpButton", null, 0, -5f, "Untagged", 1f, 1f, typeof(TouchButton));
        Make("finishedParticles", null, 0, 5f, typeof(ParticleSystem), typeof(ParticleSystemControl));
        // The demo's Exploder field gets the crackedBox ExploderObject, made at the same position.
        Make<DemoClickExplodeJS>("ExploderDemo", null, 18f, 9f).Exploder = Make<ExploderObject>("crackedBox", null, 18f, 9f);
    }
}

/*
 * Drives one player robot in a side-scrolling level built on a Unity CharacterController. Each
 * frame it reads input, turns it into a velocity, adds gravity, slides, wall-jumps, ledge hangs
 * and air-stream lift, and moves the controller. An energy value, shown on a slider, is drained by
 * running, jumping, hanging, hazards and sending energy, refilled by power-ups, tiles and
 * receiving, and Die runs once it rounds to zero. Trigger and collision callbacks set many shared
 * boolean flags that Update, Jump and Apply_gravity read, so most behaviour depends on which flags
 * are set together. Plugging into charging points and moving energy between the bots named
 * WhiteBot and BlackBot run as coroutines that wait on animations before changing state.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Two of these components can exist at once; they find each other by the GameObject names WhiteBot
/// and BlackBot, and in multiplayer the name also picks the input device.
/// </summary>
[System.Serializable]
public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Visual model whose localScale.z is set to 1 or -1 to face right or left; much of the code
    /// compares it against exactly 1 or -1 to read the facing, and its Animation holds every clip
    /// played here.
    /// </summary>
    public Transform bot3Dmodel;
    /// <summary>
    /// Scales gravity in Apply_gravity, sets the small downward speed that keeps a grounded bot
    /// pressed to the floor, and sets the downward push given to rigidbodies the bot stands on.
    /// </summary>
    public float botWeight = 2f;
    public GameObject botRagdollPrefab;
    /// <summary>
    /// Its value is set from botEnergy each frame and then remapped before display; see the end of
    /// Update.
    /// </summary>
    public UISlider energyBar;
    public UISprite energySprite;
    public GameObject moveJoystick;
    public AudioSource footStepSFX;
    public AudioSource jumpSFX;
    public AudioSource jumpLandSFX;
    public AudioSource slideSFX;
    public AudioSource deathByPistonSFX;
    public GameObject singlePlayerCam;
    public GameObject multiPlayerCamL;
    public GameObject multiPlayerCamR;
    public ParticleSystem smokeParticles;
    public ParticleSystem energyOutParticles;
    public ParticleSystem energyInParticles;
    /// <summary>
    /// Used only on the ANDROID target, and only when signed in, to unlock or increment
    /// achievements.
    /// </summary>
    public GPGManager gpgManager;
    private bool useGooglePlayGameServices = true;
    private GameObject Global;
    private Common commonScript;
    private string targetPlatform;
    /// <summary>
    /// Raw horizontal input for this frame, from -1 to 1; HandleInput resets it to 0 on every call
    /// before reading devices.
    /// </summary>
    private Vector3 intendedDirection;
    /// <summary>
    /// Velocity in units per second passed to CharacterController.Move. Input, slides, treadmills
    /// and pushes set x; jumps, gravity and air streams set y.
    /// </summary>
    private Vector3 movingDirection;
    /// <summary>
    /// Set to plus or minus 10 while hanging and leaning, and to 0 otherwise; returned by
    /// GetLookingDirection.
    /// </summary>
    private Vector3 lookingDirection;
    /// <summary>
    /// Energy on a scale where 1000 fills the bar; power-ups cap it at 1000, and Update calls Die
    /// once it rounds to 0 or below.
    /// </summary>
    private float botEnergy;
    private Color lifeColor;
    private bool isAlive;
    private bool isLifeBarBlinking;
    /// <summary>
    /// Gravity is negative, pulling down, in normal play and turned positive while stuck to a
    /// magnet; initialGravity holds the value to restore.
    /// </summary>
    private float initialGravity;
    private float gravity;
    private CharacterController player;
    private Transform botShadow;
    private Projector botShadowProjector;
    private Transform plugA;
    private Transform plugB;
    private Transform plugBragdoll;
    /// <summary>
    /// Set by ActivateControl and DeactivateControl; when false, Update applies no input and
    /// HandleInput ignores buttons.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// When false, input stops setting movingDirection.x. Plugging, transfers, wall jumps, drops
    /// and ledge grabs clear it, and landing sets it again.
    /// </summary>
    private bool canMove;
    /// <summary>
    /// Gate for Jump; set on landing, on wall contact, on ledge grabs and on ramps, and cleared
    /// when a jump starts or a fall begins.
    /// </summary>
    private bool canJump;
    private float initialJumpPower;
    private float jumpPower;
    /// <summary>
    /// 1 when a rigidbody is hit while jumping or falling, else 0; it lets the landing speed add to
    /// the downward push on that body.
    /// </summary>
    private float justGroundedMultiplier;
    private bool isMoving;
    private bool isJumping;
    private bool isJumpingOver;
    /// <summary>
    /// Seconds spent jumping or falling. Landings after more than 0.2 s play jumpLand, and the
    /// value is reset on landing.
    /// </summary>
    private float airTime;
    private bool isOnWall;
    /// <summary>
    /// True while inside a Recharge trigger; it decides whether the plug input plugs into
    /// currentChargingPoint or starts an energy transfer with the other bot.
    /// </summary>
    private bool canPlug;
    private bool isPlugged;
    /// <summary>
    /// Checked before unplugging when the plug input is released; every assignment in this class
    /// sets it to false.
    /// </summary>
    private bool isPluggedWithKeyboard;
    /// <summary>
    /// Last Recharge trigger entered. Its PluginPoint is used while plugged and released in
    /// Plug_out and Die; leaving the trigger does not clear it.
    /// </summary>
    private Transform currentChargingPoint;
    private bool isSendingEnergy;
    private bool isReceivingEnergy;
    private bool isFalling;
    private bool isHanging;
    private bool isHangingOnPole;
    private bool isHangingBack;
    private bool isHangingOver;
    private bool isOnPlatform;
    private bool isOnTreadmill;
    private bool isMagnetized;
    private bool isInAirStream;
    private bool isInDangerZone;
    private bool isSliding;
    /// <summary>
    /// x and y of the ramp normal recorded when a slide begins; Apply_gravity turns them into the
    /// slide velocity.
    /// </summary>
    private Vector3 slidingNormal;
    /// <summary>
    /// Sine of the controller's slope limit. A floor whose normal has a smaller absolute x is
    /// walkable, and a steeper one may start a slide.
    /// </summary>
    private float slopeLimitNormalX;
    private float airStreamUpForce;
    private GameObject panelPluginPoint;
    private bool panelPluginPointShown;
    /// <summary>
    /// Forward speed read from the treadmill's SlidingObjectControl on entry; used only while
    /// isOnTreadmill is set.
    /// </summary>
    private float treadmillSpeed;
    /// <summary>
    /// Index into InControl's device list in multiplayer: 0 for WhiteBot, 1 for BlackBot.
    /// </summary>
    private int playerID;
    /// <summary>
    /// Label of the latest thing that cost energy, often the hazard object's name; Die maps it to
    /// deathReason for analytics and achievements.
    /// </summary>
    private string lastHurtingReason;
    private string deathReason;
    private ExploderObject exploder;
    private GameObject otherBot;
    /// <summary>
    /// Armed by pushing a remote down, and consumed on release to switch the controlled player; see
    /// HandleInput.
    /// </summary>
    private bool readyToSwitch;

    public virtual void Awake()
    {
        // Children and scene objects are looked up by name and dereferenced at once, so the shadow
        // projector, Global, plug_A, plug_B, PanelPluginPoint and Exploder must all exist when
        // Awake runs.
        botShadow = transform.Find("shadowProyector");
        botShadowProjector = (Projector)botShadow.GetComponent(typeof(Projector));
        Global = GameObject.Find("Global");
        commonScript = (Common)Global.GetComponent(typeof(Common));
        plugA = bot3Dmodel.Find("plug_A");
        plugB = bot3Dmodel.Find("plug_B");
        // plug_B starts hidden; Plug_in and Plug_out swap its visibility with plug_A.
        plugB.renderer.enabled = false;
        // Per-clip playback speeds. slide runs at a quarter speed and jumpWall at 1.25; these
        // speeds stay fixed, while plug_in and sendEnergy are flipped to -1 later to play
        // backwards.
        bot3Dmodel.animation["run"].speed = 1f;
        bot3Dmodel.animation["slide"].speed = 0.25f;
        bot3Dmodel.animation["ledgeGrab"].speed = 0.75f;
        bot3Dmodel.animation["jumpWall"].speed = 1.25f;
        bot3Dmodel.animation["plug_in"].speed = 1f;
        // Example: with botWeight 2, each Apply_gravity call adds 2 * -20 * deltaTime / 2 to the
        // vertical speed, which is -0.4 at 50 frames per second.
        initialGravity = -20f;
        gravity = initialGravity;
        player = (CharacterController)GetComponent(typeof(CharacterController));
        // Example: a 45 degree slope limit gives sin(45°) ≈ 0.707, the x of the normal of a
        // surface tilted 45 degrees, so anything steeper is not climbable.
        slopeLimitNormalX = Mathf.Sin(player.slopeLimit * (Mathf.PI / 180));
        canMove = true;
        canPlug = false;
        canJump = false;
        // Base upward speed of a jump; ledge jumps use 1.25 times this, which is 18.75.
        initialJumpPower = 15f;
        jumpPower = initialJumpPower;
        isMoving = false;
        isJumping = false;
        isJumpingOver = false;
        isFalling = false;
        isHanging = false;
        isHangingOnPole = false;
        isHangingBack = false;
        isHangingOver = false;
        isOnPlatform = false;
        isOnTreadmill = false;
        isInDangerZone = false;
        isOnWall = false;
        isSliding = false;
        isPlugged = false;
        isPluggedWithKeyboard = false;
        isMagnetized = false;
        isInAirStream = false;
        isSendingEnergy = false;
        isReceivingEnergy = false;
        isAlive = true;
        isLifeBarBlinking = false;
        airTime = 0f;
        panelPluginPoint = GameObject.Find("PanelPluginPoint");
        Vector3 localPosition = panelPluginPoint.transform.localPosition;
        // The tutorial panel starts 250 units below its placed spot; OnTriggerEnter slides it up
        // on the first Recharge contact in Level_01.
        panelPluginPoint.transform.localPosition = new Vector3(localPosition.x, localPosition.y - 250f, localPosition.z);
        panelPluginPointShown = false;
        exploder = (ExploderObject)GameObject.Find("Exploder").GetComponent(typeof(ExploderObject));
    }

    public virtual void Start()
    {
        // Common.platform is a static string; the values ANDROID, WP8 and AMAZONSB are compared
        // against it throughout.
        targetPlatform = Common.platform;
        // playerID is assigned only when the single-player camera is off; in single player, input
        // comes from the active device and playerID keeps its default of 0.
        if (singlePlayerCam.activeSelf)
            return;
        if (name == "WhiteBot")
        {
            playerID = 0;
        }
        if (name == "BlackBot")
        {
            playerID = 1;
        }
    }

    /// <summary>
    /// Per-frame driver. It reads input, then sets horizontal speed from input or plugging, updates
    /// hanging poses, treadmill, facing, energy changes and the energy bar, and finally applies
    /// gravity and moves the controller. Order matters: HandleInput may call Jump or Drop, which
    /// change the flags the rest of the frame reads.
    /// </summary>
    public virtual void Update()
    {
        HandleInput();
        if (isActive && canMove)
        {
            // Example of the speed mapping: input 1 gives 1 + 5 = 6, input 0.5 gives 3.5 and input
            // -0.2 gives -2. Any input past the 0.01 dead zone gets at least 1 unit per second.
            movingDirection.x = intendedDirection.x;
            isMoving = Mathf.Abs(movingDirection.x) > 0.01f;
            if (isMoving)
            {
                lookingDirection.x = 0f;
                if (movingDirection.x > 0f)
                {
                    movingDirection.x = 1f + movingDirection.x * 5f;
                }
                else
                {
                    movingDirection.x = -1f + movingDirection.x * 5f;
                }
                if (!isJumping && !isFalling)
                {
                    bot3Dmodel.animation.CrossFade("run", 0.5f);
                    // Running costs 2 energy per second, and only while on the ground.
                    botEnergy -= 2f * Time.deltaTime;
                    // Inside a danger zone, the zone's own label is kept so that a death there is
                    // blamed on the zone.
                    if (!isInDangerZone)
                    {
                        lastHurtingReason = "Running";
                    }
                }
            }
            else if (!isJumping && !isFalling && !isHanging && !isPlugged && !isSendingEnergy && !isReceivingEnergy && !bot3Dmodel.animation.IsPlaying("jumpLand"))
            {
                // Idle is played only when no other state owns the animation, including a jumpLand
                // that is still playing.
                bot3Dmodel.animation.CrossFade("idle", 0.5f);
                if (footStepSFX.isPlaying)
                {
                    footStepSFX.Stop();
                }
            }
            if (isJumping || isFalling)
            {
                // Air control is 1.5 times faster. Example: input 1 gives 6 on the ground and 9 in
                // the air, still under the cap of 10 applied before Move.
                movingDirection.x *= 1.5f;
            }
            // While moving freely, the shadow drifts back to z 0 at 0.5 per second and its aspect
            // ratio returns to 1. While plugged, the else branch drives them to 0.25 and 2.
            float shadowZ = Mathf.MoveTowards(
                    botShadow.transform.position.z
                ,   0f
                ,   0.5f * Time.deltaTime
            );
            Vector3 shadowPosition = botShadow.transform.position;
            shadowPosition.z = shadowZ;
            botShadow.transform.position = shadowPosition;
            botShadowProjector.aspectRatio = Mathf.MoveTowards(
                    botShadowProjector.aspectRatio
                ,   1f
                ,   2f * Time.deltaTime
            );
        }
        else
        {
            // Reached when the bot is inactive or canMove is false.
            if (
                !(isJumping || isSliding || isHanging || isFalling || isPlugged)
                &&
                !isSendingEnergy
                &&
                !isReceivingEnergy
            )
            {
                bot3Dmodel.animation.CrossFade("idle", 0.25f);
            }
            if (isHanging)
            {
                // Hanging costs 1 energy per second, whether or not this bot is active.
                botEnergy -= 1f * Time.deltaTime;
                lastHurtingReason = "Hanging";
            }
            if (isPlugged)
            {
                // Slides the bot toward the charging point's x at 5 units per second so the plug
                // lines up.
                float botX = Mathf.MoveTowards(
                        transform.position.x
                    ,   currentChargingPoint.position.x
                    ,   5f * Time.deltaTime
                );
                Vector3 position = transform.position;
                position.x = botX;
                transform.position = position;
                float shadowZ = Mathf.MoveTowards(
                        botShadow.transform.position.z
                    ,   0.25f
                    ,   0.5f * Time.deltaTime
                );
                Vector3 shadowPosition = botShadow.transform.position;
                shadowPosition.z = shadowZ;
                botShadow.transform.position = shadowPosition;
                botShadowProjector.aspectRatio = Mathf.MoveTowards(
                        botShadowProjector.aspectRatio
                    ,   2f
                    ,   2f * Time.deltaTime
                );
                // A new PluginPoint.Use coroutine is started on every frame spent plugged;
                // PluginPoint decides what each run does.
                StartCoroutine(
                    ((PluginPoint)
                        currentChargingPoint.GetComponent(typeof(PluginPoint))
                    )
                    .Use(this.gameObject)
                );
            }
        }
        // While hanging, pushing toward the facing side plays hangOver and pushing away plays
        // hangBack; a localScale.z of 1 means facing right. The flags stop the clip from
        // restarting each frame and later tell Jump which jump to perform.
        if (isActive)
        {
            if (isHanging)
            {
                if (intendedDirection.x > 0f)
                {
                    if (bot3Dmodel.localScale.z == 1f)
                    {
                        if (!isHangingOver)
                        {
                            bot3Dmodel.animation["hangOver"].speed = 1f;
                            bot3Dmodel.animation["hangOver"].time = 0f;
                            bot3Dmodel.animation.Play("hangOver");
                            isHangingOver = true;
                            isHangingBack = false;
                            lookingDirection.x = 10f;
                        }
                    }
                    else if (!isHangingBack && !isHangingOnPole)
                    {
                        // hangBack is not offered while hanging on a LedgePole.
                        bot3Dmodel.animation["hangBack"].speed = 1f;
                        bot3Dmodel.animation["hangBack"].time = 0f;
                        bot3Dmodel.animation.Play("hangBack");
                        isHangingOver = false;
                        isHangingBack = true;
                        lookingDirection.x = 10f;
                    }
                }
                if (intendedDirection.x < 0f)
                {
                    if (bot3Dmodel.localScale.z == 1f)
                    {
                        if (!isHangingBack && !isHangingOnPole)
                        {
                            bot3Dmodel.animation["hangBack"].speed = 1f;
                            bot3Dmodel.animation["hangBack"].time = 0f;
                            bot3Dmodel.animation.Play("hangBack");
                            isHangingOver = false;
                            isHangingBack = true;
                            lookingDirection.x = -10f;
                        }
                    }
                    else if (!isHangingOver)
                    {
                        bot3Dmodel.animation["hangOver"].speed = 1f;
                        bot3Dmodel.animation["hangOver"].time = 0f;
                        bot3Dmodel.animation.Play("hangOver");
                        isHangingOver = true;
                        isHangingBack = false;
                        lookingDirection.x = -10f;
                    }
                }
                // On release, whichever lean is active plays backwards from its end to return to
                // the plain hanging pose.
                if (intendedDirection.x == 0f)
                {
                    lookingDirection.x = 0f;
                    if (isHangingOver)
                    {
                        isHangingOver = false;
                        bot3Dmodel.animation["hangOver"].speed = -1f;
                        bot3Dmodel.animation["hangOver"].time = bot3Dmodel.animation["hangOver"].length;
                        bot3Dmodel.animation.Play("hangOver");
                    }
                    if (isHangingBack)
                    {
                        isHangingBack = false;
                        bot3Dmodel.animation["hangBack"].speed = -1f;
                        bot3Dmodel.animation["hangBack"].time = bot3Dmodel.animation["hangBack"].length;
                        bot3Dmodel.animation.Play("hangBack");
                    }
                }
            }
        }
        // On a treadmill, its speed scaled by 0.98 is added to the input speed of an active bot,
        // or replaces the motion of an inactive one. Example: speed 5 adds 4.9.
        if (isOnTreadmill)
        {
            if (isActive)
            {
                movingDirection.x = movingDirection.x + treadmillSpeed * 0.98f;
            }
            else
            {
                movingDirection.x = treadmillSpeed * 0.98f;
            }
        }
        // The model faces the way it moves, except while sliding or hanging, where Apply_gravity,
        // Ledge_grab or Jump set the facing instead.
        if (isMoving && !isSliding && !isHanging)
        {
            if (movingDirection.x != 0f)
            {
                Vector3 localScale = bot3Dmodel.localScale;
                localScale.z = (movingDirection.x > 0f) ? 1 : -1;
                bot3Dmodel.localScale = localScale;
            }
        }
        // Air time accumulates only while a jump or fall flag is set; landing in
        // OnControllerColliderHit resets it.
        if (isJumping || isFalling)
        {
            airTime += Time.deltaTime;
        }
        // Sending costs 60 energy per second while energy is above 0; once sending stops, the
        // out-particles are stopped here.
        if (isSendingEnergy && botEnergy > 0f)
        {
            botEnergy -= 60f * Time.deltaTime;
            lastHurtingReason = "sendingEnergy";
        }
        else if (energyOutParticles.isPlaying)
        {
            energyOutParticles.Stop();
        }
        // Receiving adds 60 per second while energy is 999 or below, so it can end slightly above
        // 999. On ANDROID, receiving at 100 or less unlocks an achievement when signed in, and
        // this check runs on each such frame.
        if (isReceivingEnergy && botEnergy <= 999f)
        {
            if (botEnergy <= 100f)
            {
                if (targetPlatform == "ANDROID")
                {
                    if (useGooglePlayGameServices && gpgManager.IsSignedIn())
                    {
                        gpgManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1");
                    }
                }
            }
            botEnergy += 60f * Time.deltaTime;
        }
        else if (energyInParticles.isPlaying)
        {
            energyInParticles.Stop();
        }
        // Because of rounding, any energy below 0.5 counts as empty; the isAlive check stops Die
        // from running twice.
        if (Mathf.Round(botEnergy) <= 0f && isAlive)
        {
            Die();
        }
        // The color goes from white at full energy to red when empty, since green and blue follow
        // the fill fraction.
        energyBar.sliderValue = botEnergy / 1000f;
        lifeColor = new Color(1f, energyBar.sliderValue, energyBar.sliderValue);
        energySprite.color = lifeColor;
        // Below a quarter, the bar blinks every 0.5 s, and rising back to a quarter stops it with
        // the sprite left visible. Inside a danger zone this step is skipped, because
        // OnTriggerStay keeps the bar blinking there.
        if (!isInDangerZone)
        {
            if (energyBar.sliderValue < 0.25f && !isLifeBarBlinking)
            {
                InvokeRepeating("LifeBarBlink", 0f, 0.5f);
                isLifeBarBlinking = true;
            }
            else if (energyBar.sliderValue >= 0.25f && isLifeBarBlinking)
            {
                CancelInvoke("LifeBarBlink");
                isLifeBarBlinking = false;
                energySprite.enabled = true;
            }
        }
        // After the color is chosen, the slider value is remapped into the range 0.329 to 0.911.
        // Example: 500 energy gives 0.5 * 0.582 + 0.329 = 0.62.
        energyBar.sliderValue = energyBar.sliderValue * 0.582f + 0.329f;
        // Apply_gravity runs synchronously up to its first yield, so its change to movingDirection
        // is in place before the clamp and Move. It is started once before Move and once after it
        // each frame.
        StartCoroutine(Apply_gravity());
        // Caps horizontal speed at 10 units per second either way, including slide and treadmill
        // speed.
        movingDirection.x = Mathf.Clamp(movingDirection.x, -10f, 10f);
        player.Move(movingDirection * Time.deltaTime);
        StartCoroutine(Apply_gravity());
    }

    /// <summary>
    /// Sets intendedDirection.x from touch or InControl devices and triggers Jump, Drop, plugging
    /// and player switching. On ANDROID and WP8 with no joystick connected, only the on-screen
    /// stick is read and the method returns, so buttons are not handled there.
    /// </summary>
    public virtual void HandleInput()
    {
        intendedDirection.x = 0f;
        if (targetPlatform == "ANDROID")
        {
            if (Input.GetJoystickNames().Length == 0)
            {
                // The stick's local x divided by 32 is used only for its sign: any left offset
                // gives -1 and any right offset gives 1, so touch input moves at full speed.
                intendedDirection.x = moveJoystick.transform.localPosition.x / 32f;
                if (intendedDirection.x < 0f)
                {
                    intendedDirection.x = -1f;
                }
                if (intendedDirection.x > 0f)
                {
                    intendedDirection.x = 1f;
                }
                return;
            }
        }
        if (targetPlatform == "WP8" && Input.GetJoystickNames().Length == 0)
        {
            intendedDirection.x = moveJoystick.transform.localPosition.x / 32f;
            if (intendedDirection.x < 0f)
            {
                intendedDirection.x = -1f;
            }
            if (intendedDirection.x > 0f)
            {
                intendedDirection.x = 1f;
            }
            return;
        }
        if (intendedDirection.x == 0f)
        {
            // In single player, the active InControl device drives this bot; in multiplayer, each
            // bot reads the device at its playerID.
            if (singlePlayerCam.activeSelf)
            {
                intendedDirection.x = InControl.InputManager.ActiveDevice.Direction.x;
                if (isActive)
                {
                    if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
                    {
                        Jump();
                    }
                    // While hanging, pushing down past -0.3 or pressing Action2 drops, and pushing
                    // up past 0.6 or pressing Action1 jumps.
                    if (InControl.InputManager.ActiveDevice.Direction.y < -0.3f && isHanging)
                    {
                        Drop();
                    }
                    if (InControl.InputManager.ActiveDevice.Direction.y > 0.6f && isHanging)
                    {
                        Jump();
                    }
                    if (InControl.InputManager.ActiveDevice.Action2.WasPressed && isHanging)
                    {
                        Drop();
                    }
                    // Holding Action4 keeps calling Plug_in; on AMAZONSB, so does pushing a device
                    // whose name contains REMOTE up past 0.3 while standing. After the first call
                    // that succeeds, canMove is false and later calls do nothing. Releasing the
                    // input unplugs or stops a transfer.
                    if (InControl.InputManager.ActiveDevice.Action4.IsPressed || (targetPlatform == "AMAZONSB" && InControl.InputManager.ActiveDevice.Name.ToUpper().Contains("REMOTE") && InControl.InputManager.ActiveDevice.Direction.y > 0.3f && !isHanging && !isFalling))
                    {
                        if (!isPlugged)
                        {
                            StartCoroutine(Plug_in());
                            isPluggedWithKeyboard = false;
                        }
                    }
                    else if (isPlugged || isSendingEnergy || isReceivingEnergy)
                    {
                        if (!isPluggedWithKeyboard)
                        {
                            StartCoroutine(Plug_out());
                        }
                    }
                    // Switching fires on release. Pushing a remote down past 0.3 arms
                    // readyToSwitch, and on the first frame it is no longer down,
                    // Common.SwitchPlayer is called unless the bot is falling. If it is falling,
                    // the arm is dropped instead.
                    if (targetPlatform == "AMAZONSB" && InControl.InputManager.ActiveDevice.Name.ToUpper().Contains("REMOTE") && InControl.InputManager.ActiveDevice.Direction.y < -0.3f && !isHanging)
                    {
                        readyToSwitch = true;
                    }
                    else if (readyToSwitch && !isFalling)
                    {
                        commonScript.SwitchPlayer();
                        readyToSwitch = false;
                    }
                    else
                    {
                        readyToSwitch = false;
                    }
                }
            }
            else
            {
                intendedDirection.x = InControl.InputManager.Devices[playerID].Direction.x;
                if (isActive)
                {
                    if (InControl.InputManager.Devices[playerID].Action1.WasPressed)
                    {
                        Jump();
                    }
                    if (InControl.InputManager.Devices[playerID].Direction.y < -0.3f && isHanging)
                    {
                        Drop();
                    }
                    if (InControl.InputManager.Devices[playerID].Direction.y > 0.6f && isHanging)
                    {
                        Jump();
                    }
                    if (InControl.InputManager.Devices[playerID].Action2.WasPressed && isHanging)
                    {
                        Drop();
                    }
                    // The same plug rule as the single-player branch, written inverted: with the
                    // plug input not held, unplug and return; with it held, plug in.
                    if (!InControl.InputManager.Devices[playerID].Action4.IsPressed && (targetPlatform != "AMAZONSB" || !InControl.InputManager.Devices[playerID].Name.ToUpper().Contains("REMOTE") || !(InControl.InputManager.Devices[playerID].Direction.y > 0.3f) || isHanging || isFalling))
                    {
                        if (isPlugged || isSendingEnergy || isReceivingEnergy)
                        {
                            if (!isPluggedWithKeyboard)
                            {
                                StartCoroutine(Plug_out());
                            }
                        }
                        return;
                    }
                    if (!isPlugged)
                    {
                        StartCoroutine(Plug_in());
                        isPluggedWithKeyboard = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the energy sprite; InvokeRepeating calls it every 0.5 s, and Update stops it with
    /// CancelInvoke.
    /// </summary>
    public virtual void LifeBarBlink()
    {
        if (energySprite.enabled)
        {
            energySprite.enabled = false;
        }
        else
        {
            energySprite.enabled = true;
        }
    }

    /// <summary>
    /// Taking control ends any energy being received, which also gives back canMove and canJump.
    /// </summary>
    public virtual void ActivateControl()
    {
        isActive = true;
        if (isReceivingEnergy)
        {
            StopReceivingEnergy();
        }
    }

    /// <summary>
    /// Stops horizontal motion and ends plugging or sending; receiving is left running.
    /// </summary>
    public virtual void DeactivateControl()
    {
        isActive = false;
        movingDirection.x = 0f;
        if (isPlugged || isSendingEnergy)
        {
            StartCoroutine(Plug_out());
        }
    }

    /// <summary>
    /// Adds gravity, slide velocity and air-stream lift to movingDirection and decides when the bot
    /// is falling or resting. It is a coroutine only so the short grace wait can yield; everything
    /// before that wait takes effect in the same frame.
    /// </summary>
    public virtual IEnumerator Apply_gravity()
    {
        if (!isHanging)
        {
            // A vertical speed of 20 or more skips both gravity and the slide velocity for this
            // call.
            if (movingDirection.y < 20f)
            {
                // Slide example: a normal of (0.6, 0.8) gives y = -0.8 and x = 1 - 0.6 = 0.4,
                // which times 30 is (12, -24); Update then clamps x to 10. The facing follows the
                // sign of the normal.
                if (isSliding)
                {
                    movingDirection.y = -slidingNormal.y;
                    if (slidingNormal.x >= 0f)
                    {
                        movingDirection.x = 1f - slidingNormal.x;
                    }
                    if (slidingNormal.x < 0f)
                    {
                        movingDirection.x = -1f - slidingNormal.x;
                    }
                    movingDirection *= 30f;
                    if (slidingNormal.x > 0f)
                    {
                        Vector3 localScale = bot3Dmodel.localScale;
                        localScale.z = 1;
                        bot3Dmodel.localScale = localScale;
                    }
                    if (slidingNormal.x < 0f)
                    {
                        Vector3 localScale2 = bot3Dmodel.localScale;
                        localScale2.z = -1;
                        bot3Dmodel.localScale = localScale2;
                    }
                }
                else
                {
                    // Each call adds half a gravity step, scaled by botWeight.
                    movingDirection.y += botWeight * gravity * (Time.deltaTime / 2f);
                }
            }
            // The air stream adds half its force per second on each call and stops the fall at
            // -force/6. Example: a force of 60 keeps downward speed no faster than -10.
            if (isInAirStream)
            {
                movingDirection.y += airStreamUpForce * (Time.deltaTime / 2f);
                if (movingDirection.y < -airStreamUpForce / 6f)
                {
                    movingDirection.y = -airStreamUpForce / 6f;
                }
            }
        }
        if (!player.isGrounded && !isHanging)
        {
            // The first frame the bot moves downward in the air starts the fall: jump and slide
            // states end and their sounds stop.
            if (movingDirection.y < 0f && !isFalling)
            {
                bot3Dmodel.animation.CrossFade("freeFall", 0.5f);
                isJumping = false;
                isJumpingOver = false;
                isFalling = true;
                isSliding = false;
                footStepSFX.Stop();
                slideSFX.Stop();
                // If the bot has been airborne for less than 0.1 s, canJump stays true for another
                // 0.1 s, so a jump just after running off an edge still works.
                if (airTime < 0.1f)
                {
                    yield return new WaitForSeconds(0.1f);
                    canJump = false;
                }
                else
                {
                    canJump = false;
                }
            }
        }
        else
        {
            // On the ground or while hanging, the falling state is kept while the bot is inside an
            // air stream.
            if (!isInAirStream)
            {
                isFalling = false;
            }
            if (!isSliding && !isFalling && !isJumping && !isHanging && !isInAirStream)
            {
                // When resting, a fast downward speed decays by 10% per call until it reaches
                // -botWeight, which is then held so the controller keeps touching the floor.
                // Example with botWeight 2: -10 becomes -9, and -1 becomes -2.
                if (movingDirection.y < -botWeight)
                {
                    movingDirection.y = movingDirection.y * 0.9f;
                }
                else
                {
                    movingDirection.y = -botWeight;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless canJump is set. It picks one of five jumps: wall jump, jump back off a
    /// ledge, jump up over a ledge, plain ledge jump or normal jump. Each sets jumpPower, and the
    /// shared tail applies it, costs 20 energy and plays the sound.
    /// </summary>
    public virtual void Jump()
    {
        if (canJump)
        {
            // A jump out of a slide keeps its direction at the full speed of 10.
            if (isSliding)
            {
                if (movingDirection.x > 0f)
                {
                    movingDirection.x = 10f;
                }
                if (movingDirection.x < 0f)
                {
                    movingDirection.x = -10f;
                }
            }
            isJumping = true;
            isSliding = false;
            isFalling = false;
            canJump = false;
            // Unparents the bot from any ledge or moving platform so the jump is not carried along
            // by it.
            transform.parent = null;
            footStepSFX.Stop();
            slideSFX.Stop();
            // Wall jump: reverses horizontal speed, locks input until landing and turns the model
            // toward the new direction; a speed of exactly 0 counts as facing left.
            if (isOnWall && !isHanging)
            {
                movingDirection.x = movingDirection.x * -1f;
                canMove = false;
                isOnWall = false;
                int facing = 1;
                if (movingDirection.x <= 0f)
                {
                    facing = -1;
                }
                Vector3 localScale = bot3Dmodel.localScale;
                localScale.z = facing;
                bot3Dmodel.localScale = localScale;
                bot3Dmodel.animation.Rewind("jumpWall");
                bot3Dmodel.animation.Play("jumpWall", PlayMode.StopAll);
                jumpSFX.pitch = 3f;
            }
            else
            {
                isOnWall = false;
                jumpSFX.pitch = 2.25f;
                // Jumping back off a ledge uses the input directly at 10 times, so input -1 gives
                // -10, and the model is flipped to face away from the wall.
                if (isHangingBack)
                {
                    isHanging = false;
                    isHangingOnPole = false;
                    isHangingBack = false;
                    canMove = false;
                    movingDirection.x = intendedDirection.x * 10f;
                    jumpPower = initialJumpPower;
                    Vector3 localScale2 = bot3Dmodel.localScale;
                    localScale2.z *= -1f;
                    bot3Dmodel.localScale = localScale2;
                    bot3Dmodel.animation.Rewind("jumpWall");
                    bot3Dmodel.animation.Play("jumpWall", PlayMode.StopAll);
                }
                else if (isHangingOver)
                {
                    // isJumpingOver stops a wall contact during this jump from turning it into a
                    // wall cling.
                    isHanging = false;
                    isHangingOnPole = false;
                    isHangingOver = false;
                    canMove = false;
                    isJumpingOver = true;
                    movingDirection.x = intendedDirection.x * 5f;
                    jumpPower = initialJumpPower * 1.25f;
                    bot3Dmodel.animation.Rewind("jump");
                    bot3Dmodel.animation.Play("jump", PlayMode.StopAll);
                    jumpSFX.pitch = 3f;
                }
                else if (isHanging)
                {
                    isHanging = false;
                    isHangingOnPole = false;
                    isHangingOver = false;
                    canMove = true;
                    jumpPower = initialJumpPower * 1.25f;
                    bot3Dmodel.animation.Rewind("jump");
                    bot3Dmodel.animation.Play("jump", PlayMode.StopAll);
                }
                else
                {
                    bot3Dmodel.animation.Rewind("jump");
                    jumpPower = initialJumpPower;
                    bot3Dmodel.animation.CrossFade("jump", 0.15f);
                }
            }
            if (footStepSFX.isPlaying)
            {
                footStepSFX.Stop();
            }
            // Example: a normal jump sets the vertical speed to 15; ledge jumps set it to 18.75.
            movingDirection.y = jumpPower;
            botEnergy -= 20f;
            lastHurtingReason = "Jumping";
            jumpSFX.Play();
        }
    }

    /// <summary>
    /// Lets go of a ledge with every movement flag cleared and input locked until a floor contact
    /// in OnControllerColliderHit restores it. The bot is nudged 0.05 units against the way the
    /// model faces.
    /// </summary>
    public virtual void Drop()
    {
        isHanging = false;
        isHangingOnPole = false;
        isJumping = false;
        isJumpingOver = false;
        isOnWall = false;
        isMoving = false;
        isSliding = false;
        isFalling = false;
        canJump = false;
        canMove = false;
        transform.parent = null;
        if (bot3Dmodel.localScale.z == 1f)
        {
            Vector3 position = transform.position;
            position.x -= 0.05f;
            transform.position = position;
        }
        if (bot3Dmodel.localScale.z == -1f)
        {
            Vector3 position = transform.position;
            position.x += 0.05f;
            transform.position = position;
        }
    }

    /// <summary>
    /// Launches the bot upward like a jump and tweens its rotation to -90 degrees around z when
    /// moving right, or +90 otherwise, shrinking the controller to height 0.52. OnTriggerEnter
    /// flips gravity and reparents before this call, and deactivates control after it.
    /// </summary>
    public virtual void Magnetized()
    {
        isJumping = true;
        isMagnetized = true;
        isSliding = false;
        isFalling = false;
        canJump = false;
        canMove = false;
        bot3Dmodel.animation.Rewind("jump");
        jumpPower = initialJumpPower;
        bot3Dmodel.animation.CrossFade("jump", 0.15f);
        if (footStepSFX.isPlaying)
        {
            footStepSFX.Stop();
        }
        if (slideSFX.isPlaying)
        {
            slideSFX.Stop();
        }
        movingDirection.y = jumpPower;
        if (movingDirection.x > 0f)
        {
            HOTween.To(
                    transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop("rotation", new Vector3(0f, 0f, -90f))
                            .Ease(EaseType.Linear)
            );
        }
        else
        {
            HOTween.To(
                    transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop("rotation", new Vector3(0f, 0f, 90f))
                            .Ease(EaseType.Linear)
            );
        }
        player.height = 0.52f;
    }

    /// <summary>
    /// Reverses Magnetized only when it is active, restoring normal gravity, no parent, upright
    /// rotation and the full height of 1.91.
    /// </summary>
    public virtual void Demagnetized()
    {
        if (isMagnetized)
        {
            gravity = initialGravity;
            transform.parent = null;
            HOTween.To(
                    transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop("rotation", Vector3.zero)
                            .Ease(EaseType.Linear)
            );
            player.height = 1.91f;
            isMagnetized = false;
        }
    }

    /// <summary>
    /// Runs once per bot. It ends any plug or transfer, picks a death label, reports it, then
    /// either explodes the bot or replaces it with a ragdoll, and destroys this object.
    /// </summary>
    public virtual void Die()
    {
        if (isAlive)
        {
            // Any plug or transfer is ended first, and the charging point, if any, is released.
            if (isPlugged || isSendingEnergy || isReceivingEnergy)
            {
                if (currentChargingPoint != null)
                {
                    ((PluginPoint)currentChargingPoint.GetComponent(typeof(PluginPoint))).StopUsing();
                }
                StartCoroutine(Plug_out());
            }
            botEnergy = 0f;
            energyBar.sliderValue = 0f;
            energySprite.enabled = false;
            isAlive = false;
            // Maps lastHurtingReason, often the name of the hazard object, to a label for the
            // analytics event and for Common.DeadRobot. Unlisted names other than the two checked
            // in default become UNKNOWN.
            switch (lastHurtingReason)
            {
                default:
                    if (lastHurtingReason == "engranajeCuchillas")
                    {
                        deathReason = "COG_BLADES";
                    }
                    else if (lastHurtingReason == "sendingEnergy")
                    {
                        deathReason = "SENDING_ENERGY";
                        // This break leaves the switch statement, so non-ANDROID targets skip the
                        // achievement.
                        if (targetPlatform != "ANDROID")
                        {
                            break;
                        }
                        if (useGooglePlayGameServices && gpgManager.IsSignedIn())
                        {
                            gpgManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_4");
                        }
                    }
                    else
                    {
                        deathReason = "UNKNOWN";
                    }
                    break;
                // On ANDROID, spike deaths of both kinds add one step to one incremental
                // achievement, and acid deaths add to another.
                case "pinchos":
                    deathReason = "SPIKES";
                    if (targetPlatform != "ANDROID")
                    {
                        break;
                    }
                    if (useGooglePlayGameServices && gpgManager.IsSignedIn())
                    {
                        gpgManager.IncrementAchievement("YOUR_ACHIEVEMENT_ID_2", 1);
                    }
                    break;
                case "pinchos_moviles":
                    deathReason = "HIDDEN_SPIKES";
                    if (targetPlatform != "ANDROID")
                    {
                        break;
                    }
                    if (useGooglePlayGameServices && gpgManager.IsSignedIn())
                    {
                        gpgManager.IncrementAchievement("YOUR_ACHIEVEMENT_ID_2", 1);
                    }
                    break;
                case "piston_trigger":
                    deathReason = "PISTON";
                    break;
                case "filo":
                    deathReason = "GUILLOTINE";
                    break;
                case "machacadorDeathTrigger":
                    deathReason = "SMASHER";
                    break;
                case "Laser":
                    deathReason = "LASER";
                    break;
                case "Acid":
                    deathReason = "ACID";
                    if (targetPlatform != "ANDROID")
                    {
                        break;
                    }
                    if (useGooglePlayGameServices && gpgManager.IsSignedIn())
                    {
                        gpgManager.IncrementAchievement("YOUR_ACHIEVEMENT_ID_3", 1);
                    }
                    break;
                case "Magnet":
                    deathReason = "MAGNET";
                    break;
                case "AscensorDeathTrigger":
                    deathReason = "ELEVATOR";
                    break;
                case "trituradora":
                    deathReason = "SHREDDER";
                    break;
                case "Hanging":
                    deathReason = "HANGED";
                    break;
                case "Plugged":
                    deathReason = "PLUGGED";
                    break;
                case "Running":
                    deathReason = "RUNNING";
                    break;
                case "Jumping":
                    deathReason = "JUMPING";
                    break;
            }
            GA.API.Design.NewEvent("BOT_DIED:" + deathReason, 1f, gameObject.transform.position);
            // Blade, guillotine and smasher deaths reuse the single scene exploder, moved 2 units
            // above the bot; OnRobotExplosion removes the bot once the explosion starts.
            if (lastHurtingReason == "filo" || lastHurtingReason == "machacadorDeathTrigger" || lastHurtingReason == "engranajeCuchillas")
            {
                Vector3 position = exploder.gameObject.transform.position;
                position.x = transform.position.x;
                position.y = transform.position.y + 2f;
                exploder.gameObject.transform.position = position;
                exploder.Explode((timeMS, state) => OnRobotExplosion(timeMS, state));
            }
            else
            {
                // Other deaths spawn a ragdoll, turned 180 degrees on y when the model faces left,
                // with its plug_B hidden and the live pose copied onto it.
                GameObject ragdoll = (GameObject)Object.Instantiate(botRagdollPrefab, transform.position, transform.rotation);
                Transform ragdollRobot = ragdoll.transform.Find("robot");
                int angleY = (bot3Dmodel.localScale.z != 1f) ? -180 : 0;
                Quaternion rotation = ragdoll.transform.rotation;
                Vector3 eulerAngles = rotation.eulerAngles;
                eulerAngles.y = angleY;
                rotation.eulerAngles = eulerAngles;
                ragdoll.transform.rotation = rotation;
                plugBragdoll = ragdollRobot.Find("plug_B");
                plugBragdoll.renderer.enabled = false;
                MatchPose(ragdollRobot, bot3Dmodel);
                if (isActive)
                {
                    // With one player, the single camera follows the ragdoll's root bone.
                    // Otherwise the left camera follows it if that camera was following this bot,
                    // and the right camera follows it if not.
                    if (commonScript.GetNumPlayers() == 1)
                    {
                        ((CameraFollow)singlePlayerCam.GetComponent(typeof(CameraFollow))).Set_target(
                            ragdollRobot.Find("Armature/Root").transform
                        );
                    }
                    else if (((CameraFollow)multiPlayerCamL.GetComponent(typeof(CameraFollow))).Get_target().parent.gameObject.name == name)
                    {
                        ((CameraFollow)multiPlayerCamL.GetComponent(typeof(CameraFollow))).Set_target(
                            ragdollRobot.Find("Armature/Root").transform
                        );
                    }
                    else
                    {
                        ((CameraFollow)multiPlayerCamR.GetComponent(typeof(CameraFollow))).Set_target(
                            ragdollRobot.Find("Armature/Root").transform
                        );
                    }
                }
                // The impulse is the final velocity times 8 times deltaTime. Example: (10, -5) at
                // 0.02 s gives (1.6, -0.8).
                ragdollRobot.Find("Armature/Root").rigidbody.AddForce(
                    movingDirection * 8f * Time.deltaTime
                    ,   ForceMode.Impulse
                );
                // DeadRobot runs on Common, so it keeps running after this object is destroyed on
                // the next line.
                commonScript.StartCoroutine("DeadRobot", deathReason);
                Object.Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Callback from the exploder. It acts only on the state whose text is ExplosionStarted, then
    /// reports the death and destroys the bot.
    /// </summary>
    public virtual void OnRobotExplosion(object _timeMS, object _state)
    {
        if (_state.ToString() == "ExplosionStarted")
        {
            commonScript.StartCoroutine("DeadRobot", deathReason);
            Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Copies local position and rotation from each bone of original to the same-named child in
    /// parent, depth first, so the ragdoll starts in the bot's current pose. Every child of parent
    /// needs a same-named direct child under original.
    /// </summary>
    public virtual void MatchPose(Transform parent, Transform original)
    {
        foreach (Transform child in parent)
        {
            Transform originalChild = original.Find(child.name);
            child.localPosition = originalChild.localPosition;
            child.localRotation = originalChild.localRotation;
            MatchPose(
                child
            ,   originalChild
            );
        }
    }

    /// <summary>
    /// Toggles time scale between normal and one tenth; any value other than 1 goes back to 1.
    /// </summary>
    public virtual void Switch_speed()
    {
        Time.timeScale = ((Time.timeScale != 1f) ? 1f : 0.1f);
    }

    /// <summary>
    /// Started on every frame the plug input is held. It requires a bot standing on the ground with
    /// canMove set. Inside a Recharge trigger it plugs into the charging point; elsewhere it starts
    /// an energy transfer with the other bot.
    /// </summary>
    public virtual IEnumerator Plug_in()
    {
        if (player.isGrounded && !isJumping && !isFalling && !isSliding && !isHanging)
        {
            if (canMove)
            {
                if (canPlug)
                {
                    if (!isPlugged)
                    {
                        movingDirection.x = 0f;
                        canMove = false;
                        canJump = false;
                        bot3Dmodel.animation.Rewind("plug_in");
                        bot3Dmodel.animation["plug_in"].speed = 1f;
                        bot3Dmodel.animation.CrossFade("plug_in", 0.25f);
                        isPlugged = true;
                        // Waits for the plug_in clip plus 0.15 s before swapping the plug meshes.
                        // If Plug_out ran during the wait, isPlugged is false and the swap is
                        // skipped.
                        yield return new WaitForSeconds(bot3Dmodel.animation["plug_in"].length + 0.15f);
                        if (isPlugged)
                        {
                            plugA.renderer.enabled = false;
                            plugB.renderer.enabled = true;
                        }
                    }
                }
                else
                {
                    if (name == "WhiteBot")
                    {
                        otherBot = GameObject.Find("BlackBot");
                    }
                    else
                    {
                        otherBot = GameObject.Find("WhiteBot");
                    }
                    // Single player: this bot sends and the other is asked to receive, which it
                    // does only if its own ground and canMove checks pass. Multiplayer: if the
                    // other bot is already sending, this one receives, otherwise it sends; with no
                    // other bot present, it sends.
                    if (singlePlayerCam.activeSelf)
                    {
                        StartCoroutine(SendEnergy());
                        if (otherBot != null)
                        {
                            StartCoroutine(((PlayerControl)otherBot.GetComponent(typeof(PlayerControl))).ReceiveEnergy());
                        }
                    }
                    else if (otherBot != null)
                    {
                        Debug.Log(((PlayerControl)otherBot.GetComponent(typeof(PlayerControl))).IsItSendingEnergy());
                        if (((PlayerControl)otherBot.GetComponent(typeof(PlayerControl))).IsItSendingEnergy())
                        {
                            StartCoroutine(ReceiveEnergy());
                        }
                        else
                        {
                            StartCoroutine(SendEnergy());
                        }
                    }
                    else
                    {
                        StartCoroutine(SendEnergy());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Locks the bot and plays sendEnergy. The clip time was just rewound to 0, so the
    /// out-particles start after about 0.35 s, and only if sending was not stopped in the meantime.
    /// </summary>
    public virtual IEnumerator SendEnergy()
    {
        if (player.isGrounded && !isJumping && !isFalling && !isSliding && !isHanging && canMove)
        {
            movingDirection.x = 0f;
            canMove = false;
            canJump = false;
            bot3Dmodel.animation.Rewind("sendEnergy");
            bot3Dmodel.animation["sendEnergy"].speed = 1f;
            bot3Dmodel.animation.CrossFade("sendEnergy", 0.25f);
            isSendingEnergy = true;
            yield return new WaitForSeconds(Mathf.Abs(bot3Dmodel.animation["sendEnergy"].time + 0.35f));
            if (isSendingEnergy)
            {
                energyOutParticles.Play();
            }
        }
    }

    /// <summary>
    /// Plays sendEnergy backwards from no later than its end and tells the other bot to stop
    /// receiving, so a transfer ends on both sides.
    /// </summary>
    public virtual void StopSendingEnergy()
    {
        canMove = true;
        canJump = true;
        energyOutParticles.Stop();
        if (bot3Dmodel.animation["sendEnergy"].time >= bot3Dmodel.animation["sendEnergy"].length)
        {
            bot3Dmodel.animation["sendEnergy"].time = bot3Dmodel.animation["sendEnergy"].length;
        }
        bot3Dmodel.animation["sendEnergy"].speed = -1f;
        bot3Dmodel.animation.CrossFade("sendEnergy", 0.25f);
        if (name == "WhiteBot")
        {
            otherBot = GameObject.Find("BlackBot");
        }
        else
        {
            otherBot = GameObject.Find("WhiteBot");
        }
        if (otherBot != null)
        {
            ((PlayerControl)otherBot.GetComponent(typeof(PlayerControl))).StopReceivingEnergy();
        }
        isSendingEnergy = false;
    }

    /// <summary>
    /// Mirrors SendEnergy with the receiving flag and the in-particles; Update adds the energy
    /// while the flag is set.
    /// </summary>
    public virtual IEnumerator ReceiveEnergy()
    {
        if (player.isGrounded && !isJumping && !isFalling && !isSliding && !isHanging && canMove)
        {
            movingDirection.x = 0f;
            canMove = false;
            canJump = false;
            bot3Dmodel.animation.Rewind("sendEnergy");
            bot3Dmodel.animation["sendEnergy"].speed = 1f;
            bot3Dmodel.animation.CrossFade("sendEnergy", 0.25f);
            isReceivingEnergy = true;
            yield return new WaitForSeconds(Mathf.Abs(bot3Dmodel.animation["sendEnergy"].time + 0.35f));
            if (isReceivingEnergy)
            {
                energyInParticles.Play();
            }
        }
    }

    /// <summary>
    /// Gives movement back and plays sendEnergy backwards; unlike StopSendingEnergy, it does not
    /// touch the other bot.
    /// </summary>
    public virtual void StopReceivingEnergy()
    {
        canMove = true;
        canJump = true;
        energyInParticles.Stop();
        if (bot3Dmodel.animation["sendEnergy"].time >= bot3Dmodel.animation["sendEnergy"].length)
        {
            bot3Dmodel.animation["sendEnergy"].time = bot3Dmodel.animation["sendEnergy"].length;
        }
        bot3Dmodel.animation["sendEnergy"].speed = -1f;
        bot3Dmodel.animation.CrossFade("sendEnergy", 0.25f);
        isReceivingEnergy = false;
    }

    public virtual bool IsItSendingEnergy()
    {
        return isSendingEnergy;
    }

    /// <summary>
    /// True once the plug_in clip has played past 0.35 s, so a plug that has only just started does
    /// not count yet.
    /// </summary>
    public virtual bool IsReallyPluggedIn()
    {
        return bot3Dmodel.animation["plug_in"].time > 0.35f;
    }

    /// <summary>
    /// Each call costs 50 * deltaTime energy while energy is positive, and marks Plugged as the
    /// hurt reason.
    /// </summary>
    public virtual void PluggedIn()
    {
        if (botEnergy > 0f)
        {
            botEnergy -= 50f * Time.deltaTime;
        }
        lastHurtingReason = "Plugged";
    }

    /// <summary>
    /// Reverses plug_in and restores movement at once, but keeps isPlugged until the clip plays
    /// back. Example: if a 1 s clip had finished, the wait is 0.9 s. It then restores the plug
    /// meshes and releases the charging point. Any transfer is stopped either way.
    /// </summary>
    public virtual IEnumerator Plug_out()
    {
        if (isPlugged)
        {
            canMove = true;
            canJump = true;
            if (bot3Dmodel.animation["plug_in"].time >= bot3Dmodel.animation["plug_in"].length)
            {
                bot3Dmodel.animation["plug_in"].time = bot3Dmodel.animation["plug_in"].length;
            }
            bot3Dmodel.animation["plug_in"].speed = -1f;
            bot3Dmodel.animation.CrossFade("plug_in", 0.25f);
            yield return new WaitForSeconds(Mathf.Abs(bot3Dmodel.animation["plug_in"].time - 0.1f));
            isPlugged = false;
            plugA.renderer.enabled = true;
            plugB.renderer.enabled = false;
            ((PluginPoint)currentChargingPoint.GetComponent(typeof(PluginPoint))).StopUsing();
        }
        if (isSendingEnergy)
        {
            StopSendingEnergy();
        }
        if (isReceivingEnergy)
        {
            StopReceivingEnergy();
        }
    }

    /// <summary>
    /// Adds 10 only while energy is 990 or below, so the result stays at or below 1000.
    /// </summary>
    public virtual void CollectTileEnergy()
    {
        if (botEnergy <= 990f)
        {
            botEnergy += 10f;
        }
    }

    /// <summary>
    /// Sets energy directly with no range check; a value below 0.5 makes Update call Die on the
    /// next frame.
    /// </summary>
    public virtual void SetEnergy(float _num)
    {
        botEnergy = _num;
    }

    public virtual Vector3 GetMovingDirection()
    {
        return movingDirection;
    }

    public virtual Vector3 GetLookingDirection()
    {
        return lookingDirection;
    }

    /// <summary>
    /// Classifies each contact by its normal: floor when y is above 0, wall when y is exactly 0,
    /// ceiling otherwise. It is a coroutine so that landing from a slide can wait before stopping.
    /// </summary>
    public virtual IEnumerator OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.rigidbody;
        bool surfaceIsClimbable = Mathf.Abs(hit.normal.x) < slopeLimitNormalX;
        bool surfaceIsFloor = hit.normal.y > 0f;
        // Because y must be exactly 0, only perfectly vertical faces count as walls.
        bool surfaceIsWall = hit.normal.y == 0f;
        if (surfaceIsFloor)
        {
            if (surfaceIsClimbable)
            {
                // Landing on walkable ground ends a slide. Vertical speed stops at once and
                // horizontal speed 0.125 s later, leaving a short skid.
                if (isSliding)
                {
                    bot3Dmodel.animation.Play("slideEnd");
                    slideSFX.Stop();
                    isSliding = false;
                    movingDirection.y = 0f;
                    if (!jumpLandSFX.isPlaying)
                    {
                        jumpLandSFX.Play();
                    }
                    yield return new WaitForSeconds(0.125f);
                    movingDirection.x = 0f;
                }
                else if (isJumping || isFalling)
                {
                    // jumpLand is played only after more than 0.2 s in the air, so short hops land
                    // without it.
                    if (airTime > 0.2f)
                    {
                        bot3Dmodel.animation.Play("jumpLand", PlayMode.StopAll);
                        bot3Dmodel.animation.Blend("jumpLand", 0f, 0.25f);
                        footStepSFX.Stop();
                        slideSFX.Stop();
                        jumpLandSFX.Play();
                    }
                    airTime = 0f;
                }
                // Landing resets the movement flags, except while plugging or transferring, which
                // keep the bot locked.
                if (!isPlugged)
                {
                    if (!isSendingEnergy)
                    {
                        if (!isReceivingEnergy)
                        {
                            canJump = true;
                            canMove = true;
                            isJumping = false;
                            isJumpingOver = false;
                            isFalling = false;
                            isHanging = false;
                            isHangingOnPole = false;
                            isOnWall = false;
                            isSliding = false;
                        }
                    }
                }
            }
            else
            {
                // On a steep floor tagged Ramp, a slide starts if the slope falls away in the
                // facing direction (the normal's x has the facing's sign) or if the bot was
                // falling. Example: facing right (z = 1) on a normal of (0.8, 0.6) starts a slide
                // to the right.
                if (hit.gameObject.tag == "Ramp")
                {
                    bool slopeIsDown = false;
                    if (bot3Dmodel.localScale.z == 1f)
                    {
                        if (hit.normal.x > 0f)
                        {
                            slopeIsDown = true;
                        }
                    }
                    if (bot3Dmodel.localScale.z == -1f)
                    {
                        if (hit.normal.x < 0f)
                        {
                            slopeIsDown = true;
                        }
                    }
                    if (slopeIsDown || isFalling)
                    {
                        if (!isHanging)
                        {
                            canJump = true;
                            canMove = false;
                            slidingNormal.x = hit.normal.x;
                            slidingNormal.y = hit.normal.y;
                            isSliding = true;
                            isFalling = false;
                            isHanging = false;
                            isHangingOnPole = false;
                            bot3Dmodel.animation.Play("slide", PlayMode.StopAll);
                            if (!slideSFX.isPlaying)
                            {
                                slideSFX.Play();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Touching a wall while airborne, and not jumping over a ledge, allows a wall jump and
            // locks input until the jump or a landing.
            if (surfaceIsWall)
            {
                if (isJumping || isFalling)
                {
                    if (!isJumpingOver)
                    {
                        isOnWall = true;
                        canJump = true;
                        canMove = false;
                    }
                }
                isSliding = false;
                if (commonScript.GetNumPlayers() == 1)
                {
                    ((CameraFollow)singlePlayerCam.GetComponent(typeof(CameraFollow))).reset_xOffset();
                }
            }
            else if (movingDirection.y > 0f)
            {
                // Hitting a ceiling while rising turns the speed to -2, so the bot falls at once.
                movingDirection.y = -2f;
            }
        }
        // Touching a non-kinematic rigidbody also restores jumping and moving unless the bot is
        // plugged, magnetized or transferring. The body is pushed along the move direction; if the
        // bot stands on it (normal y above 0.5), it is pushed down by botWeight, plus the fall
        // speed times deltaTime on landing.
        if (body != null && !body.isKinematic)
        {
            if (!isPlugged && !isMagnetized && !isSendingEnergy && !isReceivingEnergy)
            {
                canJump = true;
                canMove = true;
            }
            if (isJumping || isFalling)
            {
                justGroundedMultiplier = 1f;
            }
            else
            {
                justGroundedMultiplier = 0f;
            }
            float vertical_pushDir = ((hit.normal.y > 0.5f) ? (-botWeight + movingDirection.y * justGroundedMultiplier * Time.deltaTime) : 0f);
            Vector3 pushDir = new Vector3(hit.moveDirection.x, vertical_pushDir, 0f);
            body.AddForceAtPosition(pushDir, hit.point, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Pushes the bot horizontally at a speed of at least 1 either way: 0.3 becomes 1, -4 stays -4
    /// and 0 stays 0. After 0.25 s an inactive bot is stopped; an active bot's Update overwrites x
    /// from input anyway.
    /// </summary>
    public virtual IEnumerator ForceMove(Vector3 direction)
    {
        if (direction.x > 0f)
        {
            if (direction.x < 1f)
            {
                direction.x = 1f;
            }
        }
        if (direction.x < 0f)
        {
            if (direction.x > -1f)
            {
                direction.x = -1f;
            }
        }
        isMoving = true;
        movingDirection.x = direction.x;
        bot3Dmodel.animation.Play("slideEnd");
        bot3Dmodel.animation.PlayQueued("idle");
        yield return new WaitForSeconds(0.25f);
        if (!isActive)
        {
            movingDirection.x = 0f;
            isMoving = false;
        }
    }

    /// <summary>
    /// Handles one-off trigger contacts by tag or name, and several blocks can run for the same
    /// collider. It is a coroutine for the tutorial panel and power-up animations.
    /// </summary>
    public virtual IEnumerator OnTriggerEnter(Collider hit)
    {
        // The active bot pushes the other bot by twice its own velocity; the trigger's parent must
        // carry a PlayerControl.
        if (hit.tag == "PlayerPushTrigger" && isActive)
        {
            GameObject otherBot = hit.gameObject.transform.parent.gameObject;
            PlayerControl otherBotScript = (PlayerControl)otherBot.GetComponent(typeof(PlayerControl));
            StartCoroutine(
                otherBotScript.ForceMove(
                    movingDirection * 2f
                )
            );
        }
        // Entering a charging point allows plugging and records it as the point to use.
        if (hit.tag == "Recharge")
        {
            canPlug = true;
            currentChargingPoint = hit.transform;
            if (panelPluginPoint != null)
            {
                // In Level_01, the first Recharge contact slides the tutorial panel up to y 20.5
                // over 1.5 s, holds it for 4 s, slides it back to -250, and destroys it 2 s later.
                if (Application.loadedLevelName == "Level_01")
                {
                    if (!panelPluginPointShown)
                    {
                        HOTween.To(
                                panelPluginPoint.transform
                            ,   1.5f
                            ,   new TweenParms()
                                        .Prop(
                                            "localPosition"
                                        ,   new Vector3(
                                                panelPluginPoint.transform.localPosition.x
                                            ,   20.5f
                                            ,   panelPluginPoint.transform.localPosition.z
                                            )
                                        )
                                        .Ease(EaseType.EaseOutQuint)
                        );
                        panelPluginPointShown = true;
                        yield return new WaitForSeconds(4f);
                        HOTween.To(
                                panelPluginPoint.transform
                            ,   1.5f
                            ,   new TweenParms()
                                        .Prop(
                                            "localPosition"
                                        ,   new Vector3(
                                                panelPluginPoint.transform
                                                                .localPosition
                                                                .x
                                            ,   -250f
                                            ,   panelPluginPoint.transform
                                                                .localPosition
                                                                .z
                                            )
                                        )
                                        .Ease(EaseType.EaseInQuint)
                        );
                        yield return new WaitForSeconds(2f);
                        Object.Destroy(panelPluginPoint);
                    }
                }
            }
        }
        // Any DeathZone kills the bot, first recording its name, or the blade parent's name, as
        // the reason; spike and piston triggers also play their sounds.
        if (hit.tag == "DeathZone")
        {
            if (hit.gameObject.name == "pinchos" || hit.gameObject.name == "pinchos_moviles")
            {
                hit.gameObject.audio.pitch = 1.25f;
                hit.gameObject.audio.Play();
            }
            if (hit.gameObject.name == "piston_trigger")
            {
                deathByPistonSFX.Play();
            }
            lastHurtingReason = hit.gameObject.name;
            if (hit.transform.parent != null && hit.transform.parent.gameObject.name == "engranajeCuchillas")
            {
                lastHurtingReason = "engranajeCuchillas";
            }
            // The elevator death trigger kills the bot only when the trigger is not below the
            // bot's origin.
            if (!(hit.gameObject.name == "AscensorDeathTrigger" && hit.transform.position.y < transform.position.y))
            {
                Die();
            }
        }
        // The button asks Common to open the prison door and tweens itself down to local y -0.14.
        if (hit.tag == "RedButton")
        {
            StartCoroutine(commonScript.OpenPrisonDoor());
            HOTween.To(
                    hit.gameObject.transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop(
                                "localPosition"
                            ,   new Vector3(
                                        hit.transform.localPosition.x
                                    ,   -0.14f
                                    ,   hit.transform.localPosition.z
                                    )
                            )
                            .Ease(EaseType.EaseOutCubic)
            );
        }
        // Reversed gravity is +10, against a normal -20. The bot is parented to the magnet's
        // grandparent so it rides along with it, and is counted as hurt by the magnet.
        if (hit.tag == "Magnet")
        {
            if (!isMagnetized)
            {
                gravity = initialGravity * -0.5f;
                transform.parent = hit.gameObject.transform.parent.transform.parent;
                Magnetized();
                DeactivateControl();
                GA.API.Design.NewEvent(
                        "BOT_HURT:MAGNET"
                    ,   1f
                    ,   gameObject.transform.position
                );
                lastHurtingReason = "Magnet";
            }
        }
        // Reaching the exit reports this bot as saved by name and removes it.
        if (hit.tag == "Finish")
        {
            commonScript.SavedRobot(name);
            DeactivateControl();
            canMove = false;
            canJump = false;
            Object.Destroy(this.gameObject);
        }
        // The treadmill's speed is read once on entry from the SlidingObjectControl in its
        // children.
        if (hit.tag == "Treadmill")
        {
            isOnTreadmill = true;
            SlidingObjectControl treadmillScript = (SlidingObjectControl)hit.gameObject.GetComponentInChildren(typeof(SlidingObjectControl));
            treadmillSpeed = treadmillScript.GetSpeedForward();
        }
        // A laser costs 125 energy on contact, then 50 per second while inside it (see
        // OnTriggerStay).
        if (hit.tag == "Laser")
        {
            botEnergy -= 125f;
            hit.gameObject.audio.Play();
            GA.API.Design.NewEvent(
                    "BOT_HURT:LASER"
                ,   1f
                ,   gameObject.transform.position
            );
            lastHurtingReason = "Laser";
        }
        // Entering the acid only logs the event and sets the label; the damage is dealt per frame
        // in OnTriggerStay.
        if (hit.gameObject.name == "liquido")
        {
            GA.API.Design.NewEvent(
                    "BOT_HURT:ACID"
                ,   1f
                ,   gameObject.transform.position
            );
            lastHurtingReason = "Acid";
        }
        // Adds 500 energy, capped at 1000, then grows the pickup to scale 5, shrinks it to 0 and
        // destroys it, spending 0.25 s on each step.
        if (hit.tag == "PowerUp")
        {
            botEnergy += 500f;
            if (botEnergy > 1000f)
            {
                botEnergy = 1000f;
            }
            if (!hit.gameObject.audio.isPlaying)
            {
                hit.gameObject.audio.Play();
            }
            HOTween.To(
                    hit.transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop(
                                "localScale"
                            ,   new Vector3(
                                        5f
                                    ,   5f
                                    ,   5f
                                    )
                            )
                            .Ease(EaseType.EaseOutQuint)
            );
            yield return new WaitForSeconds(0.25f);
            HOTween.To(
                    hit.transform
                ,   0.25f
                ,   new TweenParms()
                            .Prop(
                                "localScale"
                            ,   new Vector3(
                                        0f
                                    ,   0f
                                    ,   0f
                                    )
                            )
                            .Ease(EaseType.EaseOutQuint)
            );
            yield return new WaitForSeconds(0.25f);
            Object.Destroy(hit.gameObject);
        }
    }

    /// <summary>
    /// Handles continuous contacts: platforms, hazards that drain energy per second, ledges to grab
    /// and air streams.
    /// </summary>
    public virtual void OnTriggerStay(Collider hit)
    {
        // Standing on a moving platform parents the bot to it and cancels any hanging state.
        if (hit.tag == "MovingPlatform")
        {
            transform.parent = hit.gameObject.transform;
            isOnPlatform = true;
            isHanging = false;
            isHangingOnPole = false;
            isHangingBack = false;
            isHangingOver = false;
        }
        // Acid costs 30 energy per second and shows smoke; any other danger zone costs 10 per
        // second under its own name. The bar blinks while inside either.
        if (hit.tag == "DangerZone")
        {
            isInDangerZone = true;
            if (hit.gameObject.name == "liquido")
            {
                if (!hit.gameObject.audio.isPlaying)
                {
                    hit.gameObject.audio.Play();
                }
                smokeParticles.Play();
                botEnergy -= 30f * Time.deltaTime;
                lastHurtingReason = "Acid";
            }
            else
            {
                botEnergy -= 10f * Time.deltaTime;
                lastHurtingReason = hit.gameObject.name;
            }
            if (!isLifeBarBlinking)
            {
                InvokeRepeating("LifeBarBlink", 0f, 0.5f);
                isLifeBarBlinking = true;
            }
        }
        // A laser beam costs 50 energy per second while inside it, on top of the 125 taken on
        // entry.
        if (hit.tag == "Laser")
        {
            botEnergy -= 50f * Time.deltaTime;
            isInDangerZone = true;
            if (!isLifeBarBlinking)
            {
                InvokeRepeating("LifeBarBlink", 0f, 0.5f);
                isLifeBarBlinking = true;
            }
            lastHurtingReason = "Laser";
        }
        // A ledge is grabbed when the bot is not already hanging or on a platform, the ledge is
        // 1.5 to 2.5 units above the bot's origin, and it lies in the direction the bot faces.
        if (hit.tag == "Ledge" || hit.tag == "LedgePole")
        {
            if (!isHanging && !isOnPlatform)
            {
                // Example: a ledge at (10, 5) and a bot at (9.5, 3) facing right gives a height
                // difference of 2, so the bot snaps to (9.74, 3.1) and hangs.
                float heightDifference = hit.transform.position.y - transform.position.y;
                if (heightDifference > 1.5f && heightDifference < 2.5f)
                {
                    // ledgeIsOnTheRight is set when the ledge lies on the side the model faces,
                    // whether left or right.
                    bool ledgeIsOnTheRight = false;
                    if (hit.transform.position.x >= transform.position.x)
                    {
                        if (bot3Dmodel.localScale.z == 1f)
                        {
                            ledgeIsOnTheRight = true;
                        }
                    }
                    if (hit.transform.position.x < transform.position.x)
                    {
                        if (bot3Dmodel.localScale.z == -1f)
                        {
                            ledgeIsOnTheRight = true;
                        }
                    }
                    if (ledgeIsOnTheRight)
                    {
                        if (!isHanging)
                        {
                            if (hit.transform.position.x >= transform.position.x)
                            {
                                Ledge_grab(hit.transform.position.x - 0.26f, hit.transform.position.y - 1.9f, "right");
                            }
                            else
                            {
                                Ledge_grab(hit.transform.position.x + 0.26f, hit.transform.position.y - 1.9f, "left");
                            }
                            transform.parent = hit.gameObject.transform;
                            if (hit.tag == "LedgePole")
                            {
                                isHangingOnPole = true;
                            }
                            else
                            {
                                isHangingOnPole = false;
                            }
                        }
                    }
                }
            }
        }
        // An air stream switches the bot to a controllable fall: it cancels upward jump speed,
        // blocks jumping and takes its lift from the fan's VentiladorControl.
        if (hit.tag == "AirStream" && !isHanging)
        {
            airStreamUpForce = ((VentiladorControl)hit.gameObject.GetComponent(typeof(VentiladorControl))).GetUpForce();
            isFalling = true;
            isInAirStream = true;
            canMove = true;
            if (isJumping)
            {
                movingDirection.y = 0f;
                isJumping = false;
                isJumpingOver = false;
            }
            isHanging = false;
            bot3Dmodel.animation.CrossFade("freeFall", 0.5f);
            canJump = false;
        }
        // Staying on a magnet costs 25 energy per second.
        if (hit.tag == "Magnet")
        {
            botEnergy -= 25f * Time.deltaTime;
            lastHurtingReason = "Magnet";
        }
    }

    /// <summary>
    /// Undoes per-tag state when leaving a trigger. The tag checks are exclusive, but the blade
    /// check at the end runs for any collider.
    /// </summary>
    public virtual void OnTriggerExit(Collider hit)
    {
        string tag = hit.tag;
        // Leaving a ledge or pole trigger releases the hang only when hanging and jumping are both
        // set.
        if (tag == "Ledge")
        {
            if (isHanging && isJumping)
            {
                isHanging = false;
                canMove = true;
                transform.parent = null;
            }
        }
        else if (tag == "LedgePole")
        {
            if (isHanging && isJumping)
            {
                isHanging = false;
                isHangingOnPole = false;
                canMove = true;
                transform.parent = null;
            }
        }
        else if (tag == "Recharge")
        {
            // Leaving a charging point disables plugging and unplugs if plugged.
            canPlug = false;
            if (isPlugged)
            {
                StartCoroutine(Plug_out());
            }
        }
        else if (tag == "MovingPlatform")
        {
            transform.parent = null;
            isOnPlatform = false;
        }
        else if (tag == "Magnet")
        {
            // Same restore as Demagnetized, plus giving control back to the bot.
            if (isMagnetized)
            {
                gravity = initialGravity;
                transform.parent = null;
                ActivateControl();
                HOTween.To(
                        transform
                    ,   0.25f
                    ,   new TweenParms()
                                .Prop("rotation", Vector3.zero)
                                .Ease(EaseType.Linear)
                );
                player.height = 1.91f;
                isMagnetized = false;
            }
        }
        else if (tag == "Treadmill")
        {
            // An inactive bot stops when it is carried off a treadmill.
            isOnTreadmill = false;
            if (!isActive)
            {
                movingDirection.x = 0f;
            }
        }
        else if (tag == "DangerZone")
        {
            // Leaving a danger zone lets Update manage the blinking again, and leaving acid stops
            // its sound and smoke.
            isInDangerZone = false;
            if (hit.gameObject.name == "liquido")
            {
                if (hit.gameObject.audio.isPlaying)
                {
                    hit.gameObject.audio.Stop();
                }
                smokeParticles.Stop();
            }
        }
        else if (tag == "Laser")
        {
            isInDangerZone = false;
        }
        else if (tag == "AirStream")
        {
            isInAirStream = false;
        }
        else if (tag == "AutomaticDoor")
        {
            // Lowers the door (the trigger's parent) to local y -1.14 and destroys the trigger, so
            // the door opens once.
            HOTween.To(
                    hit.gameObject.transform.parent
                ,   0.5f
                ,   new TweenParms()
                            .Prop(
                                "localPosition"
                            ,   new Vector3(
                                        hit.transform.parent.localPosition.x
                                    ,   -1.14f
                                    ,   hit.transform.parent.localPosition.z
                                    )
                            )
                            .Ease(EaseType.EaseOutCubic)
            );
            hit.gameObject.transform.parent.audio.Play();
            Object.Destroy(hit.gameObject);
        }
        // Each time the bot leaves a collider under engranajeCuchillas, it loses 60 energy.
        if (hit.transform.parent != null && hit.transform.parent.name == "engranajeCuchillas")
        {
            botEnergy -= 60f;
        }
    }

    /// <summary>
    /// Snaps the bot to the hang position given by OnTriggerStay, faces it by dir ("right" or
    /// "left"; any other text leaves the facing as it is) and clears all motion. Apply_gravity adds
    /// no gravity while isHanging is set, so the bot stays in place.
    /// </summary>
    public virtual void Ledge_grab(float coord_x, float coord_y, string dir)
    {
        isHanging = true;
        isMoving = false;
        isOnWall = false;
        isJumping = false;
        isJumpingOver = false;
        isSliding = false;
        isFalling = false;
        canJump = true;
        canMove = false;
        // If player will be grabbing the ledge to the right...
        if (dir == "right")
        {
            Vector3 localScale = bot3Dmodel.localScale;
            localScale.z = 1;
            bot3Dmodel.localScale = localScale;
        }
        // If player will be grabbing the ledge to the left...
        if (dir == "left")
        {
            Vector3 localScale2 = bot3Dmodel.localScale;
            localScale2.z = -1;
            bot3Dmodel.localScale = localScale2;
        }
        Vector3 position = this.transform.position;
        position.x = coord_x;
        this.transform.position = position;
        Vector3 position2 = this.transform.position;
        position2.y = coord_y;
        this.transform.position = position2;
        movingDirection.x = 0f;
        movingDirection.y = 0f;
        intendedDirection.x = 0f;
        bot3Dmodel.animation.Play("ledgeGrab");
    }

    public virtual void Main()
    {
    }
}

/*
 * Runs a game's main menu as one MonoBehaviour. Awake works out the device platform and registers
 * store and sign-in callbacks. Start then restores saved options from PlayerPrefs, lays out and
 * links the controller-navigable buttons, and unlocks levels up to the saved progress. The menu
 * moves between its start, options, credits and level-selection views by tweening one camera to
 * fixed positions with HOTween, and UICamera.selectedObject tracks which button the controller
 * focuses. Leaderboard text is cached in static arrays that ShowScores fills, and a repeating
 * connectivity probe flips isOnline and reloads scores when the network returns.
 */
using System;

using System.Collections;

using System.Collections.Generic;


using UnityEngine;

using Holoville.HOTween;

using GA.API;

using UnityScript.Lang;

/// <summary>
/// Implements the OUYA listener interfaces so OuyaSDK can call the Ouya* methods below.
/// Registration happens only when Awake detects OUYA hardware, and OnDestroy undoes it for that
/// platform only.
/// </summary>
[Serializable]
public class MainMenu_UiControl : MonoBehaviour, OuyaSDK.IMenuButtonUpListener, OuyaSDK.IMenuAppearingListener, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetProductsListener {
	/// <summary>
	/// Build switches read by the score, ad and sign-in branches. When useScoreoid is true, scores
	/// go through ScoresManager_SO coroutines; otherwise they go through ScoresManager.
	/// </summary>
	private bool useScoreoid;
	private bool isAdSupportedBuild;
	private bool useGooglePlayGameServices;
	/// <summary>
	/// Result of the last connectivity probe. Start seeds it from the "isOnline" preference that
	/// the probe writes, so the first seconds of the menu use the previous session's state.
	/// </summary>
	private bool isOnline;
	public GameObject levelSelector;
	public GameObject cam;
	public GameObject cam2;
	public GameObject leftTrapdoor;
	public GameObject rightTrapdoor;
	/// <summary>
	/// NGUI slider values run from 0 to 1. The On*SliderChange handlers copy them into the level
	/// fields below.
	/// </summary>
	public UISlider graphicSlider;
	public UISlider brightnessSlider;
	public UISlider sfxSlider;
	public UISlider tvSlider;
	public UISlider fpsSlider;
	public GameObject topScoresPlayer1Icon;
	public GameObject topScoresPlayer2Icon;
	public GameObject yourScorePlayer1Icon;
	public GameObject yourScorePlayer2Icon;
	public UILabel popUpLabel;
	public GameObject panelPopUp;
	public GameObject panelClosing;
	public GameObject panelConfirmExit;
	public GameObject buttonTips;
	public GPGManager gpgManager;
	public GameObject signInPlane;
	public GameObject signInSelector;
	public Texture signInTexture;
	public Texture signOutTexture;
	public GameObject achievPlane;
	public GameObject achievSelector;
	public Texture achievTexture;
	public GameObject giftizPlane;
	public GameObject giftizSelector;
	public Texture giftizNakedTexture;
	public Texture giftizBadgeTexture;
	public Texture giftizWarningTexture;
	public GameObject batchManagerObject;
	private String scoreoidGameId = "YOUR_SCOREOID_GAME_ID";
	private bool isFullGame;
	/// <summary>
	/// Quality tier. ChangeQualitySettings acts only on exactly 0, 0.5 or 1.
	/// </summary>
	private float graphicLevel = 0.5f;
	private float brightnessLevel;
	private float sfxLevel = 0.5f;
	/// <summary>
	/// Stored as a fraction of the screen per edge, one tenth of the slider value, so the slider's
	/// 0 to 1 becomes 0 to 0.1.
	/// </summary>
	private float tvMargin;
	private float fpsLevel;
	/// <summary>
	/// Device-dependent default for the FPS slider. LoadOptions uses it only when no "fpsLevel"
	/// preference exists.
	/// </summary>
	private float presetFpsLevel;
	/// <summary>
	/// Highest unlocked level number. LoadOptions caps it at 3 when the game is not the full
	/// version.
	/// </summary>
	private int currentLevel = 1;
	/// <summary>
	/// Two-digit level string such as "07". It matches the suffix of the lock_NN scene objects and
	/// the Level_NN scene names.
	/// </summary>
	private String selectedLevel;
	[NonSerialized]
	private static TextMesh topScore1;
	[NonSerialized]
	private static TextMesh topScore2;
	[NonSerialized]
	private static TextMesh topScore3;
	[NonSerialized]
	private static String[,] topScore1_userName;
	[NonSerialized]
	private static String[,] topScore2_userName;
	[NonSerialized]
	private static String[,] topScore3_userName;
	[NonSerialized]
	private static String[,] topScore1_score;
	[NonSerialized]
	private static String[,] topScore2_score;
	[NonSerialized]
	private static String[,] topScore3_score;
	[NonSerialized]
	private static bool[,] topScoresLoaded;
	private TextMesh yourScore;
	/// <summary>
	/// While true, Update puts focus back on PLAY whenever nothing is selected.
	/// </summary>
	private bool forcePlaySelection;
	private String platform;
	/// <summary>
	/// Player count, 1 or 2. It picks which global leaderboard and which local best score are
	/// shown.
	/// </summary>
	private int numPlayers = 1;
	public TextMesh creditsText;
	/// <summary>
	/// Start index and length of the visible slice of creditsString, both advanced by
	/// ScrollCredits.
	/// </summary>
	private int creditsStart;
	private int creditsLength;
	/// <summary>
	/// Text scrolled by ScrollCredits, with entries separated by "||".
	/// </summary>
	private String creditsString = "'2012-09-19 Steam 09' by soundartist01  ||  'Woosh slide-in' by soundartist02  ||  'Chop-Shing3.aif' by soundartist03  ||  'Gama laser.wav' by soundartist04  ||  'bubbles.wav' by soundartist05  ||  'ChopShing2.aif' by soundartist03  ||  'sewing_machine.wav' by soundartist06  ||  'texture04.wav' by soundartist07  ||  'md1trk21.AIF' by soundartist08  ||  'Large Machine Walking.wav' by soundartist09  ||  'display_magnetic_field.flac' by soundartist10  ||  'ambient_industrial001.wav' by soundartist11  ||  'Projecteur cinEma.wav' by soundartist12  ||  'VERY LOUD Slow Knife.wav' by soundartist13  ||  'glass wave sound.aif' by soundartist14";
	public GameObject notificationBar;
	public TextMesh notificationText;
	/// <summary>
	/// Start index and length of the visible slice of notificationString, both advanced by
	/// ScrollNotification and reset by DisplayNotification.
	/// </summary>
	private int notificationStart;
	private int notificationLength;
	private String notificationString = string.Empty;
	private TextMesh buyButtonText;
	/// <summary>
	/// Set by Start for the demo. Update waits for OUYA in-app purchasing to finish initialising,
	/// then asks for the price once.
	/// </summary>
	private bool needToGetPrice;
	/// <summary>
	/// Price in cents from the OUYA product list. It stays 0 until a product list arrives.
	/// </summary>
	private int fullGamePrice;
	private bool triedToSignIn;
	private bool isSignedIn;
	/// <summary>
	/// Once ShowNews has run, the greeting titles in ShowNotification no longer overwrite the news
	/// text.
	/// </summary>
	private bool showingNews;
	/// <summary>
	/// Set by RemoveAdsFromFreeVersion and shown by ShowPopUp.
	/// </summary>
	private String popUpThanksToMessage = string.Empty;

	/// <summary>
	/// Hides every optional panel and side button first, then re-enables only those the detected
	/// platform uses. The platform string is chosen once here, and every later branch tests it. The
	/// Android Build class is read for MANUFACTURER so that Amazon boxes can be told apart by model
	/// prefix plus maker.
	/// </summary>
	public virtual void Awake() {
		InControl.InputManager.Setup();
		panelPopUp.SetActive(false);
		panelClosing.SetActive(false);
		panelConfirmExit.SetActive(false);
		buttonTips.SetActive(false);
		signInPlane.SetActive(false);
		signInSelector.SetActive(false);
		achievPlane.SetActive(false);
		achievSelector.SetActive(false);
		giftizPlane.SetActive(false);
		giftizSelector.SetActive(false);
		// With vSync off, the Application.targetFrameRate set by OnFpsSliderChange controls the
		// frame rate.
		QualitySettings.vSyncCount = 0;
		var androidJavaClass = new AndroidJavaClass("android.os.Build");
		var manufacturer = androidJavaClass.GetStatic<String>("MANUFACTURER");
		androidJavaClass.Dispose();
		// Checked first, so OUYA hardware never falls into the Amazon, GameStick or generic
		// Android branches.
		if (OuyaSDK.IsOUYA()) {
			platform = "OUYA";
			presetFpsLevel = 0;
			// These registrations are undone in OnDestroy under the same OUYA test.
			OuyaSDK.registerPurchaseListener(this);
			OuyaSDK.registerGetProductsListener(this);
			OuyaSDK.registerMenuButtonUpListener(this);
			OuyaSDK.registerMenuAppearingListener(this);
			OuyaSDK.registerPauseListener(this);
			OuyaSDK.registerResumeListener(this);

		} else if (SystemInfo.deviceModel.ToUpper().Contains("AFT") && manufacturer == "Amazon") {
			platform = "AMAZONSB";
			presetFpsLevel = 1;
		} else if (SystemInfo.deviceModel.ToUpper().Contains("GAMESTICK")) {
			platform = "GAMESTICK";
			presetFpsLevel = 0;
			buttonTips.SetActive(true);
		} else {
			platform = "ANDROID";
			presetFpsLevel = 0;
			// The listed models and GPUs default to the top FPS slider step, 60 frames per second.
			// Every other generic Android device starts at step 0, 30 frames per second.
			if (SystemInfo.deviceModel.ToUpper().Contains("SHIELD") || SystemInfo.deviceModel.ToUpper().Contains("MOLLY") || SystemInfo.deviceModel.ToUpper().Contains("ADT-1")) presetFpsLevel = 1;
			if (SystemInfo.graphicsDeviceName.ToUpper().Contains("ADRENO (TM) 320")) presetFpsLevel = 1;
			if (SystemInfo.graphicsDeviceName.ToUpper().Contains("ADRENO (TM) 330")) presetFpsLevel = 1;
			if (SystemInfo.graphicsDeviceName.ToUpper().Contains("SGX544MP3")) presetFpsLevel = 1;
			if (SystemInfo.graphicsDeviceName.ToUpper().Contains("SGX544MP4")) presetFpsLevel = 1;
			// Sign-in events are subscribed only here, so OnDestroy unsubscribes under the same
			// platform and flag test.
			if (useGooglePlayGameServices) {
				GPGManager.SignInFailed += new GPGManager.onSignInFailedListener(this.onSignInFailed);
				GPGManager.SignOutComplete += new GPGManager.onSignOutCompleteListener(this.onSignOutComplete);
				signInPlane.SetActive(true);
				signInSelector.SetActive(true);
			}
			// With the ad button shown, both up and down from the sign-in button lead to it. This
			// makes a two-item vertical loop until a sign-in adds the achievements button.
			if (isAdSupportedBuild) {
				giftizPlane.SetActive(true);
				giftizSelector.SetActive(true);
				(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (giftizPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (giftizPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			}
		}
		(cam.GetComponent(typeof(UICamera)) as UICamera).useKeyboard = false;
		(cam.GetComponent(typeof(UICamera)) as UICamera).useController = true;
		(cam2.GetComponent(typeof(UICamera)) as UICamera).useKeyboard = false;
		(cam2.GetComponent(typeof(UICamera)) as UICamera).useController = true;
	}

	/// <summary>
	/// Detaching with a new delegate built from the same method and target works, because delegate
	/// equality compares both the method and the target.
	/// </summary>
	public virtual void OnDestroy() {
		if (platform == "OUYA") {
			OuyaSDK.unregisterPurchaseListener(this);
			OuyaSDK.unregisterGetProductsListener(this);
			OuyaSDK.unregisterMenuButtonUpListener(this);
			OuyaSDK.unregisterMenuAppearingListener(this);
			OuyaSDK.unregisterPauseListener(this);
			OuyaSDK.unregisterResumeListener(this);
		}
		if (platform == "ANDROID" && useGooglePlayGameServices) {
			GPGManager.SignInFailed -= new GPGManager.onSignInFailedListener(this.onSignInFailed);
			GPGManager.SignOutComplete -= new GPGManager.onSignOutCompleteListener(this.onSignOutComplete);
		}
	}

	/// <summary>
	/// Clears autoSignIn so the next Start does not retry sign-in on its own. The notification adds
	/// " Offline." when the last probe failed.
	/// </summary>
	virtual public void onSignInFailed(String error) {
		PlayerPrefs.SetInt("autoSignIn", 0);
		ShowNotification("Signed_In_Failed");
	}

	/// <summary>
	/// Reverses what Update does on sign-in. It restores the sign-in texture, hides achievements,
	/// and relinks navigation so the sign-in button points to the ad button or to nothing. It then
	/// moves focus to PLAY so focus does not stay on the hidden achievements button.
	/// </summary>
	virtual public void onSignOutComplete() {
		ShowNotification("Signed_Out");
		signInPlane.renderer.material.SetTexture("_MainTex", signInTexture);
		achievPlane.SetActive(false);
		achievSelector.SetActive(false);
		if (isAdSupportedBuild) {
			(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (giftizPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			(giftizPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
		} else {
			(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = null;
			(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = null;
		}
		// Cleared so the Update poll can announce the next sign-in.
		isSignedIn = false;
		UICamera.selectedObject = GameObject.Find("PLAY");
	}

	/// <summary>
	/// Toggles the Google Play Games session and records the choice in autoSignIn, which Start
	/// reads to decide whether to sign in automatically. Does nothing on other platforms or when
	/// the build flag is off.
	/// </summary>
	virtual public void SignInOut() {
		if (platform == "ANDROID" && useGooglePlayGameServices) {
			if (gpgManager.IsSignedIn()) {
				gpgManager.SignOut();
				PlayerPrefs.SetInt("autoSignIn", 0);
			} else {
				gpgManager.SignIn();
				PlayerPrefs.SetInt("autoSignIn", 1);
			}
		}
	}

	virtual public void ShowAchievements() {
		if (platform == "ANDROID" && useGooglePlayGameServices) {
			gpgManager.ShowAchievements();
		}
	}

	/// <summary>
	/// Order matters here. LoadOptions must run before the isFullGame and currentLevel tests below.
	/// The score caches and TextMesh lookups must exist before CheckProgress, because CheckProgress
	/// reaches LoadTopScores through SelectLevel.
	/// </summary>
	public virtual void Start() {
		if (PlayerPrefs.GetInt("isOnline") == 1) {
			isOnline = true;
		} else {
			isOnline = false;
		}
		// The first probe fires after 0.1 s and then every 5 s. It runs after Start returns, so
		// selectedLevel is already set when the probe reloads scores.
		InvokeRepeating("CheckConnection", 0.1f, 5.0f);
		if (platform == "ANDROID" && useGooglePlayGameServices && !gpgManager.IsConnected()) {
			isSignedIn = false;
			if (isOnline) {
				gpgManager.ConnectToGooglePlayGames();
				// A missing autoSignIn key counts as 1, so a first launch signs in automatically
				// when online.
				if (PlayerPrefs.GetInt("autoSignIn", 1) == 1) {
					gpgManager.SignIn();
					PlayerPrefs.SetInt("autoSignIn", 1);
				}
			}
		}
		// Base trapdoor grey. LoadOptions replaces it right away through OnBrightnessSliderChange.
		leftTrapdoor.renderer.sharedMaterial.color = new Color(0.55f, 0.55f, 0.55f, 1);
		LoadOptions();
		if (isOnline) {
			ScoresManager.LoadNews();
			if (useScoreoid) {
				StartCoroutine(ScoresManager_SO.CheckOfflineData(false));
			} else {
				ScoresManager.CheckOfflineData(1);
			}
		}
		ConfigureMenus();
		// Sized 3 by 29, so player count 1 or 2 and level indices up to 28 index the arrays
		// directly.
		topScore1_userName = new String[3, 29];
		topScore2_userName = new String[3, 29];
		topScore3_userName = new String[3, 29];
		topScore1_score = new String[3, 29];
		topScore2_score = new String[3, 29];
		topScore3_score = new String[3, 29];
		topScoresLoaded = new bool[3, 29];
		for (var i = 0; i <= 28; i++) {
			topScoresLoaded[0, i] = false;
			topScoresLoaded[1, i] = false;
			topScoresLoaded[2, i] = false;
		}
		topScore1 = GameObject.Find("topScore1").GetComponent(typeof(TextMesh)) as TextMesh;
		topScore2 = GameObject.Find("topScore2").GetComponent(typeof(TextMesh)) as TextMesh;
		topScore3 = GameObject.Find("topScore3").GetComponent(typeof(TextMesh)) as TextMesh;
		yourScore = GameObject.Find("topScoreYOU").GetComponent(typeof(TextMesh)) as TextMesh;
		buyButtonText = GameObject.Find("BUY_text").GetComponent(typeof(TextMesh)) as TextMesh;
		// Keeps PLAY focused whenever UI focus would otherwise be empty.
		forcePlaySelection = true;
		// Full game: an ad-supported Android build with no removeAds flag relabels BUY as REMOVE
		// ADS, and every other case removes BUY. Demo: the greeting depends on whether the three
		// free levels are done.
		if (isFullGame) {
			if (platform == "ANDROID" && isAdSupportedBuild && !PlayerPrefs.HasKey("removeAds")) {
				buyButtonText.text = "REMOVE ADS";
			} else {
				UnlockFullGame();
			}
			ShowNotification("Start_Full");
			needToGetPrice = false;
		} else {
			if (currentLevel < 3) {
				ShowNotification("Start_Demo");
			} else {
				ShowNotification("End_Demo");
			}
			// On OUYA, Update fetches the price later, once in-app purchasing is ready.
			needToGetPrice = true;
		}
		CheckProgress();
	}

	/// <summary>
	/// Adjusts layout and controller links for the platform and screen type. Every lookup uses
	/// GameObject.Find, which returns only active objects.
	/// </summary>
	public virtual void ConfigureMenus() {
		// Without the sign-in column, pressing left from the main buttons goes nowhere.
		if (platform != "ANDROID" || !useGooglePlayGameServices) {
			(GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = null;
			(GameObject.Find("BUY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = null;
			(GameObject.Find("CONF").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = null;
			(GameObject.Find("CREDITS").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = null;
			(GameObject.Find("EXIT").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = null;
		}
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		// Asks Android's PackageManager whether the device reports the television feature.
		var runningOnTv = packageManager.Call<bool>("hasSystemFeature", "android.hardware.type.television");
		// On TV, the graphics and FPS rows are hidden. The TV margin, brightness and SFX rows move
		// up 0.88 units to close the gap, and left from BACK now leads to the TV slider.
		if (runningOnTv) {
			GameObject.Find("GRAPHIC_LEVEL").SetActive(false);
			GameObject.Find("FPS_LEVEL").SetActive(false);
			(GameObject.Find("BACK").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = (GameObject.Find("TV_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			var tvMarginPosY = GameObject.Find("TV_MARGIN").transform.position.y + 0.88f;
			var globeTVMarginPos = GameObject.Find("TV_MARGIN").transform.position;
			globeTVMarginPos.y = tvMarginPosY;
			GameObject.Find("TV_MARGIN").transform.position = globeTVMarginPos;
			var brightnessLevelPosY = GameObject.Find("BRIGHTNESS_LEVEL").transform.position.y + 0.88f;
			var globeBrightnessLevelPos = GameObject.Find("BRIGHTNESS_LEVEL").transform.position;
			globeBrightnessLevelPos.y = brightnessLevelPosY;
			GameObject.Find("BRIGHTNESS_LEVEL").transform.position = globeBrightnessLevelPos;
			var sfxLevelPosY = GameObject.Find("SFX_LEVEL").transform.position.y + 0.88f;
			var globeSfxLevelPos = GameObject.Find("SFX_LEVEL").transform.position;
			globeSfxLevelPos.y = sfxLevelPosY;
			GameObject.Find("SFX_LEVEL").transform.position = globeSfxLevelPos;
		} else {
			// Off TV, the margin row is hidden and the up links skip it: up from brightness goes
			// to graphics, and up from graphics goes to FPS.
			GameObject.Find("TV_MARGIN").SetActive(false);
			(GameObject.Find("Brightness_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("Graphic_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			(GameObject.Find("Graphic_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("Fps_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			// With EXIT removed, the menu wraps from CREDITS down to PLAY, and the remaining
			// buttons move down 0.6 units.
			if (platform == "WEBPLAYER") {
				GameObject.Find("EXIT").SetActive(false);
				(GameObject.Find("CREDITS").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				(GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("CREDITS").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				var playPosY = GameObject.Find("PLAY").transform.position.y - 0.6f;
				var globePlayPos = GameObject.Find("PLAY").transform.position;
				globePlayPos.y = playPosY;
				GameObject.Find("PLAY").transform.position = globePlayPos;
				var buyPosY = GameObject.Find("BUY").transform.position.y - 0.6f;
				var globeBuyPos = GameObject.Find("BUY").transform.position;
				globeBuyPos.y = buyPosY;
				GameObject.Find("BUY").transform.position = globeBuyPos;
				var confPosY = GameObject.Find("CONF").transform.position.y - 0.6f;
				var globeConfPos = GameObject.Find("CONF").transform.position;
				globeConfPos.y = confPosY;
				GameObject.Find("CONF").transform.position = globeConfPos;
				var creditsPosY = GameObject.Find("CREDITS").transform.position.y - 0.6f;
				var globeCreditsPos = GameObject.Find("CREDITS").transform.position;
				globeCreditsPos.y = creditsPosY;
				GameObject.Find("CREDITS").transform.position = globeCreditsPos;
			}
			// Also hides the graphics and FPS rows. Brightness and SFX move up 1.57 units and link
			// to BACK.
			if (platform == "PSVITA") {
				GameObject.Find("EXIT").SetActive(false);
				GameObject.Find("GRAPHIC_LEVEL").SetActive(false);
				GameObject.Find("FPS_LEVEL").SetActive(false);
				(GameObject.Find("CREDITS").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				(GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("CREDITS").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				(GameObject.Find("Brightness_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("BACK").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				(GameObject.Find("BACK").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnLeft = (GameObject.Find("Brightness_Slider").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				var playPosY = GameObject.Find("PLAY").transform.position.y - 0.6f;
				var globePlayPos = GameObject.Find("PLAY").transform.position;
				globePlayPos.y = playPosY;
				GameObject.Find("PLAY").transform.position = globePlayPos;
				var confPosY = GameObject.Find("CONF").transform.position.y - 0.6f;
				var globeConfPos = GameObject.Find("CONF").transform.position;
				globeConfPos.y = confPosY;
				GameObject.Find("CONF").transform.position = globeConfPos;
				var creditsPosY = GameObject.Find("CREDITS").transform.position.y - 0.6f;
				var globeCreditsPos = GameObject.Find("CREDITS").transform.position;
				globeCreditsPos.y = creditsPosY;
				GameObject.Find("CREDITS").transform.position = globeCreditsPos;
				var brightnessLevelPosY = GameObject.Find("BRIGHTNESS_LEVEL").transform.position.y + 1.57f;
				var globeBrightnessLevelPos = GameObject.Find("BRIGHTNESS_LEVEL").transform.position;
				globeBrightnessLevelPos.y = brightnessLevelPosY;
				GameObject.Find("BRIGHTNESS_LEVEL").transform.position = globeBrightnessLevelPos;
				var sfxLevelPosY = GameObject.Find("SFX_LEVEL").transform.position.y + 1.57f;
				var globeSfxLevelPos = GameObject.Find("SFX_LEVEL").transform.position;
				globeSfxLevelPos.y = sfxLevelPosY;
				GameObject.Find("SFX_LEVEL").transform.position = globeSfxLevelPos;
			}
		}
		// With fewer than two controllers (Amazon boxes excepted), the player-count plate and all
		// player icons are hidden, and left from START leads to lock_28. Otherwise only the
		// multiplayer notice is hidden.
		if (Input.GetJoystickNames().Length < 2 && platform != "AMAZONSB") {
			GameObject.Find("MENU_numPlayersPlate").SetActive(false);
			topScoresPlayer1Icon.SetActive(false);
			yourScorePlayer1Icon.SetActive(false);
			topScoresPlayer2Icon.SetActive(false);
			yourScorePlayer2Icon.SetActive(false);
			(GameObject.Find("START").GetComponent(typeof(UIButtonKeysLevelSelection)) as UIButtonKeysLevelSelection).selectOnLeft = (GameObject.Find("lock_28").GetComponent(typeof(UIButtonKeysLevelSelection)) as UIButtonKeysLevelSelection);
			if (platform == "PSVITA") {
				GameObject.Find("MultiplayerNotice").SetActive(false);
			}
		} else {
			GameObject.Find("MultiplayerNotice").SetActive(false);
		}
	}

	/// <summary>
	/// Stores the removeAds flag that Start checks. On the next launch, BUY is removed instead of
	/// being relabelled REMOVE ADS.
	/// </summary>
	virtual public void RemoveAdsFromFreeVersion(String _message) {
		UnlockFullGame();
		PlayerPrefs.SetString("removeAds", "YES");
		popUpThanksToMessage = _message;
		StartCoroutine(ShowPopUp());
	}

	/// <summary>
	/// Removes BUY and closes the gap. PLAY moves down 0.6, CONF, CREDITS and EXIT move up 0.7, and
	/// PLAY and CONF link to each other. Expects BUY to still be active, since GameObject.Find does
	/// not return inactive objects, and each call shifts the buttons again.
	/// </summary>
	virtual public void UnlockFullGame() {
		GameObject.Find("BUY").SetActive(false);
		(GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (GameObject.Find("CONF").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
		(GameObject.Find("CONF").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (GameObject.Find("PLAY").GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
		var playPosY = GameObject.Find("PLAY").transform.position.y - 0.6f;
		var globePlayPos = GameObject.Find("PLAY").transform.position;
		globePlayPos.y = playPosY;
		GameObject.Find("PLAY").transform.position = globePlayPos;
		var confPosY = GameObject.Find("CONF").transform.position.y + 0.7f;
		var globeConfPos = GameObject.Find("CONF").transform.position;
		globeConfPos.y = confPosY;
		GameObject.Find("CONF").transform.position = globeConfPos;
		var creditsPosY = GameObject.Find("CREDITS").transform.position.y + 0.7f;
		var globeCreditsPos = GameObject.Find("CREDITS").transform.position;
		globeCreditsPos.y = creditsPosY;
		GameObject.Find("CREDITS").transform.position = globeCreditsPos;
		if (platform != "PSVITA") {
			var exitPosY = GameObject.Find("EXIT").transform.position.y + 0.7f;
			var globeExitPos = GameObject.Find("EXIT").transform.position;
			globeExitPos.y = exitPosY;
			GameObject.Find("EXIT").transform.position = globeExitPos;
		}
	}

	/// <summary>
	/// Wipes every saved preference, including progress, the purchase flag and all options.
	/// </summary>
	virtual public void DeletePrefs() {
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Hides the lock overlay for levels 1 to currentLevel, zero-padding numbers below 10. For
	/// example, currentLevel 12 hides lock_01 through lock_12. It then selects the highest unlocked
	/// level.
	/// </summary>
	virtual public void CheckProgress() {
		for (var i = 1; i <= currentLevel; i++) {
			if (i < 10) {
				GameObject.Find("lock_0" + i).renderer.enabled = false;
			} else {
				GameObject.Find("lock_" + i).renderer.enabled = false;
			}
		}

		if (currentLevel < 10) {
			selectedLevel = "0" + currentLevel;
		} else {
			selectedLevel = "" + currentLevel;
		}
		SelectLevel(selectedLevel);
	}

	/// <summary>
	/// Polls Google Play Games every frame, since no sign-in success event is subscribed here. The
	/// cached isSignedIn makes the reaction run once per sign-in.
	/// </summary>
	public virtual void Update() {
		InControl.InputManager.Update();
		if (platform == "ANDROID" && useGooglePlayGameServices) {
			if (gpgManager.IsSignedIn() && !isSignedIn) {
				isSignedIn = true;
				ShowNotification("Signed_In");
				// The sign-in button now shows the sign-out texture, and the achievements button
				// appears below it.
				signInPlane.renderer.material.SetTexture("_MainTex", signOutTexture);
				achievPlane.SetActive(true);
				achievSelector.SetActive(true);
				(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (achievPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				// Ad builds place achievements between sign-in and the ad button. Other builds
				// link sign-in and achievements to each other in both directions.
				if (isAdSupportedBuild) {
					(giftizPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (achievPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				} else {
					(signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnUp = (achievPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
					(achievPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys).selectOnDown = (signInPlane.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
				}
				PlayerPrefs.SetInt("autoSignIn", 1);
			}
		}
		// The price is requested once, after OUYA reports in-app purchasing initialisation
		// complete.
		if (platform == "OUYA" && needToGetPrice && OuyaSDK.isIAPInitComplete()) {
			GetPrice();
			needToGetPrice = false;
		}
		if (forcePlaySelection && UICamera.selectedObject == null) {
			UICamera.selectedObject = GameObject.Find("PLAY");
		}
		// Back key: when the camera sits exactly at the main view's x and y, it toggles the exit
		// dialog. In every other case, GoBack decides based on the focused button.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (cam.transform.position.x == -0.85f) {
				if (cam.transform.position.y == 12.4f) {
					if (!panelConfirmExit.activeSelf) {
						StartCoroutine(ShowExitDialog());
					} else {
						StartCoroutine(HideExitDialog());
					}
					return;
				}
			}
			GoBack();
		}
	}

	/// <summary>
	/// Refreshes the ad button texture from GiftizBinding's state on every GUI pass. NoStatus
	/// leaves the current texture in place.
	/// </summary>
	public virtual void OnGUI() {
		if (platform == "ANDROID" && isAdSupportedBuild) {
			var buttonState = GiftizBinding.giftizButtonState;
			if (buttonState == GiftizBinding.GiftizButtonState.NoStatus) {
				return;
			} else {
				if (buttonState == GiftizBinding.GiftizButtonState.Naked) giftizPlane.renderer.material.SetTexture("_MainTex", giftizNakedTexture); else if (buttonState == GiftizBinding.GiftizButtonState.Badge) giftizPlane.renderer.material.SetTexture("_MainTex", giftizBadgeTexture); else if (buttonState == GiftizBinding.GiftizButtonState.Warning) giftizPlane.renderer.material.SetTexture("_MainTex", giftizWarningTexture);
			}
		}
	}

	virtual public void ShowGiftiz() {
		GiftizBinding.buttonClicked();
	}

	/// <summary>
	/// Compares against the saved value before SaveOptions overwrites it, so quality is re-applied
	/// only when the graphics slider changed.
	/// </summary>
	virtual public void SaveOptionsAndGoToStart() {
		if (graphicLevel != PlayerPrefs.GetFloat("graphicLevel")) {
			ChangeQualitySettings();
		}
		SaveOptions();
		GoToStart();
	}

	/// <summary>
	/// Maps the focused button to a back action. From a lock, focus goes to BACK_LS; from a slider,
	/// to BACK. View back buttons return to the start view, and main-menu buttons open the exit
	/// dialog except on PSVITA.
	/// </summary>
	virtual public void GoBack() {
		if (UICamera.selectedObject.name.StartsWith("lock")) {
			UICamera.selectedObject = GameObject.Find("BACK_LS");
		} else {
			var selectedName = UICamera.selectedObject.name;
			if (selectedName == "MENU_numPlayersPlate") {
				UICamera.selectedObject = GameObject.Find("START");
			} else if (selectedName == "START") {
				GoToStart();
			} else if (selectedName == "BACK_LS") {
				GoToStart();
			} else if (selectedName == "BACK") {
				SaveOptionsAndGoToStart();
			} else if (selectedName == "CREDITSBACK") {
				GoToStart();
			} else if (selectedName == "Graphic_Slider") {
				UICamera.selectedObject = GameObject.Find("BACK");
			} else if (selectedName == "TV_Slider") {
				UICamera.selectedObject = GameObject.Find("BACK");
			} else if (selectedName == "Fps_Slider") {
				UICamera.selectedObject = GameObject.Find("BACK");
			} else if (selectedName == "Brightness_Slider") {
				UICamera.selectedObject = GameObject.Find("BACK");
			} else if (selectedName == "SFX_Slider") {
				UICamera.selectedObject = GameObject.Find("BACK");
			} else if (selectedName == "PLAY" || selectedName == "CONF" || selectedName == "CREDITS" || selectedName == "EXIT") {
				if (platform != "PSVITA") {
					StartCoroutine(ShowExitDialog());
				}
			} else if (selectedName == "noButton") {
				StartCoroutine(HideExitDialog());
			} else if (selectedName == "yesButton") {
				StartCoroutine(HideExitDialog());
			} else if (selectedName == "okButtonPopUp") {
				StartCoroutine(HidePopUp());
			}
		}
	}

	/// <summary>
	/// Stops the credits scroll and restarts the notification from its first character while the
	/// camera eases to the start view over 1.5 s.
	/// </summary>
	virtual public void GoToStart() {
		CancelInvoke("ScrollCredits");
		DisplayNotification();
		HOTween.To(cam.transform, 1.5f, new TweenParms().Prop("position", new Vector3(-1, 12.35f, -15.35f)).Ease(EaseType.EaseOutQuint));
		UICamera.selectedObject = GameObject.Find("PLAY");
	}

	/// <summary>
	/// Each view change except the return to start stops the notification scroll; only GoToStart
	/// restarts it.
	/// </summary>
	virtual public void GoToConf() {
		CancelInvoke("ScrollNotification");
		HOTween.To(cam.transform, 1.5f, new TweenParms().Prop("position", new Vector3(-0.85f, 19.8f, -14.65f)).Ease(EaseType.EaseOutQuint));
		UICamera.selectedObject = GameObject.Find("BACK");
	}

	virtual public void GoToCredits() {
		CancelInvoke("ScrollNotification");
		HOTween.To(cam.transform, 1.5f, new TweenParms().Prop("position", new Vector3(-15.82f, 13.3f, -12.95f)).Ease(EaseType.EaseOutQuint));
		UICamera.selectedObject = GameObject.Find("CREDITSBACK");
		if (platform == "GAMESTICK") {
			GameObject.Find("CREDITSBACK_arrow").renderer.enabled = false;
		}
		creditsText.text = string.Empty;
		// Credits advance one step every 0.2 s, starting immediately, until GoToStart cancels the
		// loop.
		InvokeRepeating("ScrollCredits", 0f, 0.2f);
	}

	/// <summary>
	/// Moves a window of up to 70 characters over creditsString. The window grows from the left by
	/// one character per tick, then slides right, then shrinks once its end reaches the end of the
	/// string, and finally resets to empty. For a string of length L, at start L - 70 the window
	/// ends at L. The next tick gives start L - 69 and length 69, still ending at L, so Substring
	/// never overruns.
	/// </summary>
	virtual public void ScrollCredits() {
		if (creditsStart == 0) {
			creditsLength++;
			if (creditsLength == 70) {
				creditsStart++;
			}
		} else {
			creditsStart++;
		}
		if (creditsStart > (creditsString.Length - creditsLength)) {
			creditsLength--;
			if (creditsLength == 0) {
				creditsStart = 0;
				creditsLength = 0;
			}
		}
		creditsText.text = creditsString.Substring(creditsStart, creditsLength);
	}

	/// <summary>
	/// Only replaces the text. A running scroll picks it up on its next tick, and the flag stops
	/// later greetings from replacing it.
	/// </summary>
	virtual public void ShowNews(String message) {
		showingNews = true;
		notificationString = message;
	}

	/// <summary>
	/// Maps a title to its message. Greetings yield to news, while purchase and sign-in messages
	/// always replace the text. Unknown titles empty the text and hide the bar.
	/// </summary>
	virtual public void ShowNotification(String notificationTitle) {
		if (notificationTitle == "Start_Demo") {
			if (!showingNews) {
				notificationString = "Hello! - Welcome to the demo version of Twin Robots - 3 levels are available for free, both for single player and multiplayer (coop) - Have fun!";
			}
		} else if (notificationTitle == "Start_Full") {
			if (!showingNews) notificationString = "Welcome to Twin Robots!";
		} else if (notificationTitle == "End_Demo") {
			if (!showingNews) {
				notificationString = "Well done! You have finished all the content available on this demo - You can now buy the full game to unlock all levels or keep practising on the free demo version - Thanks for playing!";
			}
		} else if (notificationTitle == "End_Full") {
			if (!showingNews) {
				notificationString = "You finished all levels, that's amazing! - Thank you very much for playing!";
			}
		} else if (notificationTitle == "Purchase_Ok") {
			notificationString = "Thank you very much for your purchase!! - Hope you enjoy the full game!!";
		} else if (notificationTitle == "Purchase_Failure") {
			notificationString = "There's been a problem while attempting to purchase";
		} else if (notificationTitle == "Purchase_Cancel") {
			notificationString = "Purchase has been cancelled - Enjoy the free demo version!";
		} else if (notificationTitle == "Signed_In") {
			notificationString = "You are signed in with Google. Welcome to Twin Robots!";
		} else if (notificationTitle == "Signed_In_Failed" || notificationTitle == "Signed_Out") {
			if (notificationTitle == "Signed_In_Failed") {
				notificationString = "Could not sign in.";
				if (!isOnline) {
					notificationString += " Offline.";
				}
			} else if (notificationTitle == "Signed_Out") {
				notificationString = "Successfully signed out.";
			}
		} else {
			notificationString = string.Empty;
		}
		// A title that produced text restarts the scroll from the beginning; an empty result hides
		// the bar.
		if (notificationString != string.Empty) {
			DisplayNotification();
		} else {
			notificationBar.SetActive(false);
		}
	}

	/// <summary>
	/// Resets the window and starts scrolling after 1 s, then every 0.2 s. Cancelling first keeps
	/// two loops from stepping the same window.
	/// </summary>
	virtual public void DisplayNotification() {
		CancelInvoke("ScrollNotification");
		notificationBar.SetActive(true);
		notificationText.text = string.Empty;
		notificationStart = 0;
		notificationLength = 0;
		InvokeRepeating("ScrollNotification", 1.0f, 0.2f);
	}

	/// <summary>
	/// Uses the same window scheme as ScrollCredits with a width of 35. A message shorter than 35
	/// stops growing at its own length. For an 18-character message, length 19 fails the bound test
	/// and drops back to 18 on every tick, so the whole text stays still.
	/// </summary>
	virtual public void ScrollNotification() {
		if (notificationStart == 0) {
			notificationLength++;
			if (notificationLength == 35) {
				notificationStart++;
			}
		} else {
			notificationStart++;
		}
		if (notificationStart > (notificationString.Length - notificationLength)) {
			notificationLength--;
			if (notificationLength == 0) {
				notificationStart = 0;
				notificationLength = 0;
			}
		}
		notificationText.text = notificationString.Substring(notificationStart, notificationLength);
	}

	/// <summary>
	/// Hides the exit dialog so only one panel is open, leaves nothing focused for 0.2 s, then
	/// focuses the OK button.
	/// </summary>
	virtual public IEnumerator ShowPopUp() {
		popUpLabel.text = popUpThanksToMessage;
		panelConfirmExit.SetActive(false);
		panelPopUp.SetActive(true);
		UICamera.selectedObject = null;
		yield return new WaitForSeconds(0.2f);
		UICamera.selectedObject = GameObject.Find("okButtonPopUp");
	}

	/// <summary>
	/// Returns focus to PLAY after a 0.01 s pause with nothing selected.
	/// </summary>
	virtual public IEnumerator HidePopUp() {
		panelPopUp.SetActive(false);
		UICamera.selectedObject = null;
		yield return new WaitForSeconds(0.01f);
		UICamera.selectedObject = GameObject.Find("PLAY");
	}

	/// <summary>
	/// Focus lands on noButton, so confirming an exit needs a deliberate move to yesButton.
	/// </summary>
	virtual public IEnumerator ShowExitDialog() {
		panelPopUp.SetActive(false);
		panelConfirmExit.SetActive(true);
		UICamera.selectedObject = null;
		yield return new WaitForSeconds(0.2f);
		UICamera.selectedObject = GameObject.Find("noButton");
	}

	virtual public IEnumerator HideExitDialog() {
		panelConfirmExit.SetActive(false);
		UICamera.selectedObject = null;
		yield return new WaitForSeconds(0.01f);
		UICamera.selectedObject = GameObject.Find("PLAY");
	}

	virtual public void GoToExit() {
		Application.Quit();
	}

	/// <summary>
	/// Flushes PlayerPrefs to disk when the application quits.
	/// </summary>
	virtual public void OnApplicationQuit() {
		PlayerPrefs.Save();
	}

	/// <summary>
	/// On OUYA this starts an in-app purchase whose result arrives through the OuyaPurchase*
	/// callbacks. Web and Android builds open a store page instead, and other platforms do nothing.
	/// </summary>
	virtual public void GoToBuy() {
		var platformOuya = platform == "OUYA";
		var platformAndroid = platform == "ANDROID";
		var platformWeb = platform == "WEBPLAYER";
		if (platformOuya) {
			OuyaSDK.requestPurchase(new OuyaSDK.Purchasable("TwinRobots_Unlock"));
		} else if (platformWeb) {
			Application.OpenURL("http://www.valvoviogames.com/games/twin-robots/#Downloads");
		} else if (platformAndroid) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.Valvovio.TwinRobots.NoAds");
		}
	}

	/// <summary>
	/// Slides the two trapdoors apart to local x of -4.45 and 4.45 while the camera eases down to y
	/// 4.5. That is below the threshold of 5 that SelectLevel uses before moving focus onto a lock.
	/// </summary>
	virtual public void GoToLevelSelection() {
		CancelInvoke("ScrollNotification");
		HOTween.To(leftTrapdoor.transform, 1.5f, new TweenParms().Prop("localPosition", new Vector3(-4.45f, leftTrapdoor.transform.localPosition.y, leftTrapdoor.transform.localPosition.z)).Ease(EaseType.EaseOutQuint));
		HOTween.To(rightTrapdoor.transform, 1.5f, new TweenParms().Prop("localPosition", new Vector3(4.45f, leftTrapdoor.transform.localPosition.y, leftTrapdoor.transform.localPosition.z)).Ease(EaseType.EaseOutQuint));
		HOTween.To(cam.transform, 1.5f, new TweenParms().Prop("position", new Vector3(-0.85f, 4.5f, -14.65f)).Ease(EaseType.EaseInOutQuint));
		UICamera.selectedObject = GameObject.Find("START");
	}

	/// <summary>
	/// Accepts a two-digit level or the literal "currentLevel", which resolves to the padded
	/// highest unlocked level; for example, 7 gives "07". Moves the selector onto lock_NN, then
	/// loads that level's scores.
	/// </summary>
	virtual public void SelectLevel(String _lvl) {
		if (_lvl == "currentLevel") {
			if (currentLevel < 10) {
				_lvl = "0" + currentLevel;
			} else {
				_lvl = "" + currentLevel;
			}
		}
		levelSelector.transform.position = GameObject.Find("lock_" + _lvl).transform.position;
		selectedLevel = _lvl;
		// Focus follows the selector only while the camera is in the level-selection view.
		if (cam.transform.position.y < 5) {
			UICamera.selectedObject = GameObject.Find("lock_" + _lvl);
		}
		LoadTopScores(UnityBuiltins.parseInt(selectedLevel));
	}

	/// <summary>
	/// The first press on a lock selects it, using the name after "lock_" (lock_07 gives "07").
	/// Pressing the lock that is already selected moves focus to START.
	/// </summary>
	virtual public void ConfirmLevelSelection(GameObject fromObj) {
		if (levelSelector.transform.position != fromObj.transform.position) {
			SelectLevel(fromObj.name.Substring(5));
		} else {
			UICamera.selectedObject = GameObject.Find("START");
		}
	}

	/// <summary>
	/// The local best is read from keys such as Level_07_bestScore1P and shown as minutes:seconds,
	/// so 125 becomes "02:05". Global scores come from the cache when flagged. Otherwise, when
	/// online, they are requested from the chosen score service, and the result arrives later in
	/// ShowScores.
	/// </summary>
	virtual public void LoadTopScores(int _level) {
		if (PlayerPrefs.HasKey("Level_" + selectedLevel + "_bestScore" + numPlayers + "P")) {
			var score = (float) PlayerPrefs.GetInt("Level_" + selectedLevel + "_bestScore" + numPlayers + "P");
			var scoreName = PlayerPrefs.GetString("Level_" + selectedLevel + "_bestScoreName" + numPlayers + "P", "YOU");
			yourScore.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score / 60), Mathf.Floor(score % 60)) + " - " + scoreName;
		} else {
			yourScore.text = "NO DATA";
		}
		if (!topScoresLoaded[numPlayers, _level]) {
			if (isOnline) {
				topScore1.text = "LOADING...";
				topScore2.text = "LOADING...";
				topScore3.text = "LOADING...";
				if (useScoreoid) {
					StartCoroutine(ScoresManager_SO.LoadTopScores(_level, numPlayers));
				} else {
					ScoresManager.LoadTopScores(_level, numPlayers);
				}
			} else {
				topScore1.text = "OFFLINE";
				topScore2.text = "OFFLINE";
				topScore3.text = "OFFLINE";
			}
		} else {
			StartCoroutine(ShowCachedScores(_level));
		}
	}

	/// <summary>
	/// Callback for leaderboard results. Levels above 28 mean the two-player board, so 30 becomes
	/// player count 2, level 2. Quotes are stripped from names and scores, and missing ranks are
	/// stored as empty strings.
	/// </summary>
	public virtual IEnumerator ShowScores(int _level, CBLeaderboardScore[] _scores, String _error) {
		// This local shadows the field. The field is compared at the end to check whether the
		// player is still viewing this board.
		var numPlayers = (_level > 28) ? 2 : 1;
		if (_level > 28) _level -= 28;
		if (_error == null || _error == string.Empty) {
			if (_scores.Length >= 1) {
				topScore1_userName[numPlayers, _level - 1] = ((String) (((CBUser) _scores[0].user).username)).Replace("\"", string.Empty);
				topScore1_score[numPlayers, _level - 1] = ((String) ((_scores[0].score))).Replace("\"", string.Empty);
				if (_scores.Length >= 2) {
					topScore2_userName[numPlayers, _level - 1] = ((String) (((CBUser) _scores[1].user).username)).Replace("\"", string.Empty);
					topScore2_score[numPlayers, _level - 1] = ((String) ((_scores[1].score))).Replace("\"", string.Empty);
					if (_scores.Length >= 3) {
						topScore3_userName[numPlayers, _level - 1] = ((String) (((CBUser) _scores[2].user).username)).Replace("\"", string.Empty);
						topScore3_score[numPlayers, _level - 1] = ((String) ((_scores[2].score))).Replace("\"", string.Empty);
					} else {
						topScore3_userName[numPlayers, _level - 1] = string.Empty;
						topScore3_score[numPlayers, _level - 1] = string.Empty;
					}
				} else {
					topScore2_userName[numPlayers, _level - 1] = string.Empty;
					topScore2_score[numPlayers, _level - 1] = string.Empty;
					topScore3_userName[numPlayers, _level - 1] = string.Empty;
					topScore3_score[numPlayers, _level - 1] = string.Empty;
				}
			} else {
				topScore1_userName[numPlayers, _level - 1] = string.Empty;
				topScore1_score[numPlayers, _level - 1] = string.Empty;
				topScore2_userName[numPlayers, _level - 1] = string.Empty;
				topScore2_score[numPlayers, _level - 1] = string.Empty;
				topScore3_userName[numPlayers, _level - 1] = string.Empty;
				topScore3_score[numPlayers, _level - 1] = string.Empty;
			}
			// Set only for an error-free result, so a failed load leaves the flag false and is
			// retried on the next selection.
			topScoresLoaded[numPlayers, _level] = true;
		} else {
			topScore1_userName[numPlayers, _level - 1] = string.Empty;
			topScore1_score[numPlayers, _level - 1] = string.Empty;
			topScore2_userName[numPlayers, _level - 1] = string.Empty;
			topScore2_score[numPlayers, _level - 1] = string.Empty;
			topScore3_userName[numPlayers, _level - 1] = string.Empty;
			topScore3_score[numPlayers, _level - 1] = string.Empty;
		}
		// The labels and the selector pulse update only if this level and player count are still
		// selected. Otherwise the result is only cached.
		if (_level == UnityBuiltins.parseInt(selectedLevel) && numPlayers == this.numPlayers) {
			if (topScore1_score[numPlayers, _level - 1] != string.Empty) {
				var score1 = UnityBuiltins.parseInt(topScore1_score[numPlayers, _level - 1]);
				topScore1.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score1 / 60), Mathf.Floor(score1 % 60)) + " - " + topScore1_userName[numPlayers, _level - 1];
			} else {
				topScore1.text = "NO DATA";
			}
			if (topScore2_score[numPlayers, _level - 1] != string.Empty) {
				var score2 = UnityBuiltins.parseInt(topScore2_score[numPlayers, _level - 1]);
				topScore2.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score2 / 60), Mathf.Floor(score2 % 60)) + " - " + topScore2_userName[numPlayers, _level - 1];
			} else {
				topScore2.text = "NO DATA";
			}
			if (topScore3_score[numPlayers, _level - 1] != string.Empty) {
				var score3 = UnityBuiltins.parseInt(topScore3_score[numPlayers, _level - 1]);
				topScore3.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score3 / 60), Mathf.Floor(score3 % 60)) + " - " + topScore3_userName[numPlayers, _level - 1];
			} else {
				topScore3.text = "NO DATA";
			}
			HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1)).Ease(EaseType.EaseOutQuint));
			yield return new WaitForSeconds(0.25f);
			HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuint));
		}
	}

	/// <summary>
	/// Same display as ShowScores, but read from the cache only, using the numPlayers field.
	/// </summary>
	virtual public IEnumerator ShowCachedScores(int _level) {
		if (_level == UnityBuiltins.parseInt(selectedLevel)) {
			if (topScore1_score[numPlayers, _level - 1] != string.Empty) {
				var score1 = UnityBuiltins.parseInt(topScore1_score[numPlayers, _level - 1]);
				topScore1.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score1 / 60), Mathf.Floor(score1 % 60)) + " - " + topScore1_userName[numPlayers, _level - 1];
			} else {
				topScore1.text = "NO DATA";
			}
			if (topScore2_score[numPlayers, _level - 1] != string.Empty) {
				var score2 = UnityBuiltins.parseInt(topScore2_score[numPlayers, _level - 1]);
				topScore2.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score2 / 60), Mathf.Floor(score2 % 60)) + " - " + topScore2_userName[numPlayers, _level - 1];
			} else {
				topScore2.text = "NO DATA";
			}
			if (topScore3_score[numPlayers, _level - 1] != string.Empty) {
				var score3 = UnityBuiltins.parseInt(topScore3_score[numPlayers, _level - 1]);
				topScore3.text = String.Format("{0:00}:{1:00}", Mathf.Floor(score3 / 60), Mathf.Floor(score3 % 60)) + " - " + topScore3_userName[numPlayers, _level - 1];
			} else {
				topScore3.text = "NO DATA";
			}
			HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1)).Ease(EaseType.EaseOutQuint));
			yield return new WaitForSeconds(0.25f);
			HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuint));
		}
	}

	/// <summary>
	/// Shows NO DATA for all three ranks, with the same 0.25 s selector pulse.
	/// </summary>
	virtual public IEnumerator ShowEmptyScores() {
		topScore1.text = "NO DATA";
		topScore2.text = "NO DATA";
		topScore3.text = "NO DATA";
		HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1)).Ease(EaseType.EaseOutQuint));
		yield return new WaitForSeconds(0.25f);
		HOTween.To(levelSelector.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuint));
	}

	/// <summary>
	/// Toggles between 1 and 2 players, saves the choice and reloads scores, since leaderboards are
	/// kept per player count.
	/// </summary>
	virtual public void SwitchMultiplayer() {
		if (numPlayers == 1) {
			numPlayers = 2;
			(GameObject.Find("NumOfPlayers_text").GetComponent(typeof(TextMesh)) as TextMesh).text = "2 PLAYERS";
			topScoresPlayer1Icon.SetActive(true);
			yourScorePlayer1Icon.SetActive(true);
			topScoresPlayer2Icon.SetActive(true);
			yourScorePlayer2Icon.SetActive(true);
		} else {
			numPlayers = 1;
			(GameObject.Find("NumOfPlayers_text").GetComponent(typeof(TextMesh)) as TextMesh).text = "1 PLAYER";
			topScoresPlayer1Icon.SetActive(true);
			yourScorePlayer1Icon.SetActive(true);
			topScoresPlayer2Icon.SetActive(false);
			yourScorePlayer2Icon.SetActive(false);
		}
		PlayerPrefs.SetInt("numPlayers", numPlayers);
		LoadTopScores(UnityBuiltins.parseInt(selectedLevel));
	}

	/// <summary>
	/// Falls back to one player when fewer than two controllers are connected, except on Amazon
	/// boxes. Level 01 opens the Controls scene first when a controller is present or on the listed
	/// platforms. Any other level loads Level_NN directly.
	/// </summary>
	virtual public void LoadLevel() {
		if (Input.GetJoystickNames().Length < 2 && platform != "AMAZONSB") {
			numPlayers = 1;
		}
		PlayerPrefs.SetInt("numPlayers", numPlayers);
		if (selectedLevel == "01") {
			if (Input.GetJoystickNames().Length > 0 || platform == "AMAZONSB" || platform == "OUYA" || platform == "GAMESTICK" || platform == "STANDALONE_WIN" || platform == "STANDALONE_OSX" || platform == "STANDALONE_LINUX" || platform == "WEBPLAYER") {
				Application.LoadLevel("Controls");
			} else {
				Application.LoadLevel("Level_01");
			}
		} else {
			Application.LoadLevel("Level_" + selectedLevel);
		}
	}

	/// <summary>
	/// Only records the value; SaveOptionsAndGoToStart applies the quality later.
	/// </summary>
	virtual public void OnGraphicSliderChange() {
		graphicLevel = graphicSlider.sliderValue;
		var localScale = GameObject.Find("GRAPHIC_bar").transform.localScale;
		localScale.z = 1;
		GameObject.Find("GRAPHIC_bar").transform.localScale = localScale;
	}

	/// <summary>
	/// Ambient light adds half the slider value to a warm base, so at 1 it becomes (0.97, 0.9,
	/// 0.6). The trapdoor grey rises by an eighth of the value, reaching 0.675 at 1. Because it
	/// sets sharedMaterial, every renderer using that material changes.
	/// </summary>
	virtual public void OnBrightnessSliderChange() {
		brightnessLevel = brightnessSlider.sliderValue;
		RenderSettings.ambientLight = new Color(0.47f + (brightnessSlider.sliderValue / 2), 0.4f + (brightnessSlider.sliderValue / 2), 0.1f + (brightnessSlider.sliderValue / 2), 1);
		leftTrapdoor.renderer.sharedMaterial.color = new Color(0.55f + (brightnessLevel / 8), 0.55f + (brightnessLevel / 8), 0.55f + (brightnessLevel / 8), 1);
		var localScale = GameObject.Find("BRIGHTNESS_bar").transform.localScale;
		localScale.z = 1;
		GameObject.Find("BRIGHTNESS_bar").transform.localScale = localScale;
	}

	/// <summary>
	/// AudioListener.volume scales all game audio, from 0 (silent) to 1 (full).
	/// </summary>
	virtual public void OnSfxSliderChange() {
		sfxLevel = sfxSlider.sliderValue;
		AudioListener.volume = sfxLevel;
		var localScale = GameObject.Find("SFX_bar").transform.localScale;
		localScale.z = 1;
		GameObject.Find("SFX_bar").transform.localScale = localScale;
	}

	/// <summary>
	/// Shrinks the camera viewport evenly on all sides. Slider 0.5 gives a margin of 0.05 and the
	/// rect (0.05, 0.05, 0.9, 0.9).
	/// </summary>
	virtual public void OnTvSliderChange() {
		tvMargin = tvSlider.sliderValue / 10;
		cam.camera.rect = new Rect(tvMargin, tvMargin, 1 - (tvMargin * 2), 1 - (tvMargin * 2));
		var localScale = GameObject.Find("TV_bar").transform.localScale;
		localScale.z = 1;
		GameObject.Find("TV_bar").transform.localScale = localScale;
	}

	/// <summary>
	/// Only the exact steps 0, 0.25, 0.5, 0.75 and 1 map to 30, 35, 45, 50 and 60 fps. Any other
	/// value leaves the target frame rate unchanged.
	/// </summary>
	virtual public void OnFpsSliderChange() {
		fpsLevel = fpsSlider.sliderValue;
		if (fpsLevel == 0) Application.targetFrameRate = 30;
		if (fpsLevel == 0.25f) Application.targetFrameRate = 35;
		if (fpsLevel == 0.50f) Application.targetFrameRate = 45;
		if (fpsLevel == 0.75f) Application.targetFrameRate = 50;
		if (fpsLevel == 1f) Application.targetFrameRate = 60;
		var localScale = GameObject.Find("FPS_bar").transform.localScale;
		localScale.z = 1;
		GameObject.Find("FPS_bar").transform.localScale = localScale;
	}

	/// <summary>
	/// Reads each option, using a default when its key is missing, and passes it through the
	/// matching slider handler so the live settings match the stored ones. Ends with SaveOptions,
	/// so defaults and the demo cap are written back.
	/// </summary>
	virtual public void LoadOptions() {
		if (PlayerPrefs.GetString("gameVersion") == "FULL") {
			isFullGame = true;
		}
		// Console boxes always use top quality and ignore any saved value.
		if (platform == "OUYA" || platform == "AMAZONSB" || platform == "GAMESTICK") {
			graphicLevel = 1;
			ChangeQualitySettings();
		} else {
			if (PlayerPrefs.HasKey("graphicLevel")) {
				graphicLevel = PlayerPrefs.GetFloat("graphicLevel");
			} else {
				graphicLevel = 1;
			}
			graphicSlider.sliderValue = graphicLevel;
			ChangeQualitySettings();
		}
		if (PlayerPrefs.HasKey("brightnessLevel")) {
			brightnessLevel = PlayerPrefs.GetFloat("brightnessLevel");
		} else {
			brightnessLevel = 0;
		}
		brightnessSlider.sliderValue = brightnessLevel;
		OnBrightnessSliderChange();
		if (PlayerPrefs.HasKey("sfxLevel")) {
			sfxLevel = PlayerPrefs.GetFloat("sfxLevel");
		} else {
			sfxLevel = 1;
		}
		sfxSlider.sliderValue = sfxLevel;
		OnSfxSliderChange();
		if (PlayerPrefs.HasKey("fpsLevel")) {
			fpsLevel = PlayerPrefs.GetFloat("fpsLevel");
		} else {
			fpsLevel = presetFpsLevel;
		}
		fpsSlider.sliderValue = fpsLevel;
		OnFpsSliderChange();
		if (PlayerPrefs.HasKey("currentLevel")) {
			currentLevel = PlayerPrefs.GetInt("currentLevel");
			// When the game is not the full version, progress above level 3 is clamped to 3; a
			// stored 5 becomes 3.
			if (!isFullGame && currentLevel >= 3) {
				currentLevel = 3;
			}
		} else {
			currentLevel = 1;
		}
		if (PlayerPrefs.HasKey("tvMargin")) {
			tvMargin = PlayerPrefs.GetFloat("tvMargin");
		} else {
			tvMargin = 0;
		}
		// The slider shows ten times the stored margin, undoing the division in OnTvSliderChange.
		tvSlider.sliderValue = tvMargin * 10;
		OnTvSliderChange();
		// Restores the player-count label and icons. A stored 2 shows both players' icons.
		if (PlayerPrefs.HasKey("numPlayers")) {
			numPlayers = PlayerPrefs.GetInt("numPlayers", 1);
			if (numPlayers == 1) {
				(GameObject.Find("NumOfPlayers_text").GetComponent(typeof(TextMesh)) as TextMesh).text = "1 PLAYER";
				topScoresPlayer1Icon.SetActive(true);
				yourScorePlayer1Icon.SetActive(true);
				topScoresPlayer2Icon.SetActive(false);
				yourScorePlayer2Icon.SetActive(false);
			} else {
				(GameObject.Find("NumOfPlayers_text").GetComponent(typeof(TextMesh)) as TextMesh).text = "2 PLAYERS";
				topScoresPlayer1Icon.SetActive(true);
				yourScorePlayer1Icon.SetActive(true);
				topScoresPlayer2Icon.SetActive(true);
				yourScorePlayer2Icon.SetActive(true);
			}
		} else {
			numPlayers = 1;
			topScoresPlayer1Icon.SetActive(true);
			yourScorePlayer1Icon.SetActive(true);
			topScoresPlayer2Icon.SetActive(false);
			yourScorePlayer2Icon.SetActive(false);
		}
		SaveOptions();
	}

	virtual public void SaveOptions() {
		PlayerPrefs.SetFloat("graphicLevel", graphicLevel);
		PlayerPrefs.SetFloat("brightnessLevel", brightnessLevel);
		PlayerPrefs.SetFloat("sfxLevel", sfxLevel);
		PlayerPrefs.SetInt("currentLevel", currentLevel);
		PlayerPrefs.SetFloat("tvMargin", tvMargin);
		PlayerPrefs.SetFloat("fpsLevel", fpsLevel);
		PlayerPrefs.SetInt("numPlayers", numPlayers);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Applies a fixed preset when graphicLevel is exactly 1, 0.5 or 0; other values change
	/// nothing. On ANDROID, antialiasing is left alone except on SHIELD or Tegra 4/K1 hardware at
	/// the top tier. GAMESTICK then overrides everything with its own preset, whatever the tier.
	/// </summary>
	virtual public void ChangeQualitySettings() {
		if (graphicLevel == 1.0f) {
			QualitySettings.pixelLightCount = 2;
			QualitySettings.masterTextureLimit = 0;
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			if (platform != "ANDROID") {
				QualitySettings.antiAliasing = 4;
			}
			if (SystemInfo.deviceModel.ToUpper().Contains("SHIELD") || SystemInfo.graphicsDeviceName.ToUpper().Contains("TEGRA 4") || SystemInfo.graphicsDeviceName.ToUpper().Contains("TEGRA K1")) {
				QualitySettings.antiAliasing = 4;
			}
			if (platform == "PSVITA") {
				QualitySettings.antiAliasing = 0;
			}
			QualitySettings.blendWeights = BlendWeights.TwoBones;
			QualitySettings.lodBias = 2;
			QualitySettings.particleRaycastBudget = 64;
		} else if (graphicLevel == 0.5f) {
			QualitySettings.pixelLightCount = 1;
			QualitySettings.masterTextureLimit = 0;
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			if (platform != "ANDROID") {
				QualitySettings.antiAliasing = 0;
			}
			QualitySettings.blendWeights = BlendWeights.TwoBones;
			QualitySettings.lodBias = 0.7f;
			QualitySettings.particleRaycastBudget = 64;
		} else if (graphicLevel == 0) {
			QualitySettings.pixelLightCount = 0;
			QualitySettings.masterTextureLimit = 1;
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			if (platform != "ANDROID") {
				QualitySettings.antiAliasing = 0;
			}
			QualitySettings.blendWeights = BlendWeights.OneBone;
			QualitySettings.lodBias = 0.3f;
			QualitySettings.particleRaycastBudget = 4;
		}
		if (platform == "GAMESTICK") {
			QualitySettings.pixelLightCount = 2;
			QualitySettings.masterTextureLimit = 0;
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			QualitySettings.antiAliasing = 0;
			QualitySettings.blendWeights = BlendWeights.OneBone;
			QualitySettings.lodBias = 0.3f;
			QualitySettings.particleRaycastBudget = 64;
		}
	}

	/// <summary>
	/// Asks OUYA for the unlock product; the answer comes back through the OuyaGetProducts*
	/// callbacks.
	/// </summary>
	virtual public void GetPrice() {
		var IDs = new List<OuyaSDK.Purchasable>();
		IDs.Add(new OuyaSDK.Purchasable("TwinRobots_Unlock"));
		OuyaSDK.requestProductList(IDs);
	}

	/// <summary>
	/// The price arrives in cents: 299 becomes 2.99 and the label reads BUY ($2.99).
	/// </summary>
	virtual public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products) {
		foreach (OuyaSDK.Product p in products) {
			if (p.getIdentifier() == "TwinRobots_Unlock") {
				fullGamePrice = p.getPriceInCents();
				var fgPrice = fullGamePrice * 1.0f;
				fgPrice /= 100;
				buyButtonText.text = "BUY ($"+fgPrice+")";
			}
		}
	}

	/// <summary>
	/// Failure and cancel both fall back to a plain BUY label.
	/// </summary>
	virtual public void OuyaGetProductsOnFailure(int errorCode, String errorMessage) {
		buyButtonText.text = "BUY";
	}

	virtual public void OuyaGetProductsOnCancel() {
		buyButtonText.text = "BUY";
	}

	/// <summary>
	/// Marks the game as full in preferences and removes BUY. If progress sat at the demo cap of 3,
	/// it unlocks and selects level 4. The analytics event uses fullGamePrice in cents, which is 0
	/// if no price was fetched.
	/// </summary>
	virtual public void OuyaPurchaseOnSuccess(OuyaSDK.Product product) {
		PlayerPrefs.SetString("gameVersion", "FULL");
		isFullGame = true;
		UnlockFullGame();
		// Reads the stored progress rather than the field; after LoadOptions both hold 3 at the
		// demo cap.
		if (PlayerPrefs.GetInt("currentLevel") == 3) {
			PlayerPrefs.SetInt("currentLevel", 4);
			currentLevel = 4;
			GameObject.Find("lock_04").renderer.enabled = false;
			SelectLevel("04");
		}
		UICamera.selectedObject = GameObject.Find("PLAY");
		ShowNotification("Purchase_Ok");
		GA.API.Business.NewEvent("PURCHASE:BUY_FULL_GAME", "USD", fullGamePrice);
	}

	virtual public void OuyaPurchaseOnFailure(int errorCode, String errorMessage) {
		ShowNotification("Purchase_Failure");
	}

	virtual public void OuyaPurchaseOnCancel() {
		ShowNotification("Purchase_Cancel");
	}

	/// <summary>
	/// Called by name through InvokeRepeating every 5 s.
	/// </summary>
	virtual public void CheckConnection() {
		StartCoroutine(CheckForInternetConnection());
	}

	/// <summary>
	/// The device counts as online when WWW reports no error. Only the switch from offline to
	/// online reloads the selected level's scores and, in ad builds, sends Restart to
	/// BatchPromoControl. The result is stored for the next Start.
	/// </summary>
	virtual public IEnumerator CheckForInternetConnection() {
		var www = new WWW("http://www.google.com");
		yield return www;
		if (www.error == null) {
			if (!isOnline) {
				isOnline = true;
				LoadTopScores(UnityBuiltins.parseInt(selectedLevel));
				if (isAdSupportedBuild) batchManagerObject.GetComponent("BatchPromoControl").SendMessage("Restart");
			}
			isOnline = true;
			PlayerPrefs.SetInt("isOnline", 1);
		} else {
			isOnline = false;
			PlayerPrefs.SetInt("isOnline", 0);
		}
	}

	/// <summary>
	/// Required by the OUYA listener interfaces. The bodies are empty, so these events change
	/// nothing in the menu.
	/// </summary>
	public virtual void OuyaOnPause() {
	}

	public virtual void OuyaOnResume() {
	}

	public virtual void OuyaMenuButtonUp() {
	}

	public virtual void OuyaMenuAppearing() {
	}

}

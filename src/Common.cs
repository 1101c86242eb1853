/*
 * Runs one level. Awake sets the static platform string, finds the two robots and turns on the
 * single-player camera or the two split-screen cameras, depending on the saved player count. Start
 * gives both robots 1000 energy. FreePlayer gives the robots control, records the start time and
 * switches on the tiles; only after it has run does pressing Action3 in single player swap the
 * controlled robot. The second call to SavedRobot ends the level: it may store a best time under a
 * key built from the scene name and player count, may raise the unlocked level, and returns to the
 * menu.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityScript.Lang;

// The level manager, on the object "Global" of every level.
[Serializable]
public class Common : MonoBehaviour
{
    public static GameObject activeBot;
    public static string platform;
    public GameObject prisonDoor;

    private GameObject whiteBot;
    private GameObject blackBot;
    private GameObject singlePlayerCamera;
    private bool isPlaying;
    private bool isPrisonDoorOpen;
    private float startTime;
    private int savedRobots;

    public virtual void Awake() {
        InControl.InputManager.Setup();
        var androidJavaClass = new AndroidJavaClass("android.os.Build");
        var manufacturer = androidJavaClass.GetStatic<String>("MANUFACTURER");
        androidJavaClass.Dispose();
        // The OUYA check wins over the others. A device whose model contains "AFT" counts as
        // Amazon only if the manufacturer read above is exactly "Amazon"; anything else is plain
        // Android.
        if (OuyaSDK.IsOUYA())
            platform = "OUYA";
        else if (SystemInfo.deviceModel.ToUpper().Contains("AFT") && manufacturer == "Amazon")
            platform = "AMAZONSB";
        else
            platform = "ANDROID";

        whiteBot = GameObject.Find("WhiteBot");
        blackBot = GameObject.Find("BlackBot");
        // activeBot is public and static, so it holds the controlled robot for the whole level,
        // and SwitchPlayer flips it between the white and black robots.
        activeBot = whiteBot;

        singlePlayerCamera = GameObject.Find("SinglePlayerCamera");
        // numPlayers defaults to 1 when unset. A stored value other than 1 or 2, such as 3, leaves
        // all three cameras off.
        singlePlayerCamera.SetActive(GetNumPlayers() == 1);
        GameObject.Find("MultiplayerCameraL").SetActive(GetNumPlayers() == 2);
        GameObject.Find("MultiplayerCameraR").SetActive(GetNumPlayers() == 2);
    }

    public virtual void Start() {
        ((PlayerControl) whiteBot.GetComponent(typeof(PlayerControl))).SetEnergy(1000f);
        ((PlayerControl) blackBot.GetComponent(typeof(PlayerControl))).SetEnergy(1000f);
    }

    public virtual void Update() {
        // Pad state is refreshed here, each frame, before Action3's WasPressed is read, so the
        // press is judged against the previous frame.
        InControl.InputManager.Update();
        if (GetNumPlayers() == 1 && InControl.InputManager.ActiveDevice.Action3.WasPressed)
            SwitchPlayer();
    }

    public virtual int GetNumPlayers() {
        return PlayerPrefs.GetInt("numPlayers", 1);
    }

    public virtual IEnumerator FreePlayer() {
        isPlaying = true;
        startTime = Time.time;
        // In single player only activeBot gets control; the other robot stays idle until
        // SwitchPlayer hands control over.
        if (GetNumPlayers() == 1) {
            ((PlayerControl) activeBot.GetComponent(typeof(PlayerControl))).ActivateControl();
        } else {
            ((PlayerControl) whiteBot.GetComponent(typeof(PlayerControl))).ActivateControl();
            ((PlayerControl) blackBot.GetComponent(typeof(PlayerControl))).ActivateControl();
        }
        foreach (BaldosaControl tile in FindObjectsOfType(typeof(BaldosaControl)))
            tile.SwitchOn();
        yield break;
    }

    public virtual void SwitchPlayer() {
        GameObject otherBot = (activeBot == whiteBot) ? blackBot : whiteBot;
        // No swap in two-player mode or before FreePlayer has set isPlaying. There is also none
        // when the other robot has been destroyed, because its Unity-style null check is false, so
        // control stays where it is.
        if (GetNumPlayers() != 1 || !isPlaying || !otherBot)
            return;
        ((PlayerControl) activeBot.GetComponent(typeof(PlayerControl))).DeactivateControl();
        activeBot = otherBot;
        ((PlayerControl) activeBot.GetComponent(typeof(PlayerControl))).ActivateControl();
        ((CameraFollow) singlePlayerCamera.GetComponent(typeof(CameraFollow))).Set_target(
            ((PlayerControl) activeBot.GetComponent(typeof(PlayerControl))).bot3Dmodel);
    }

    /// <summary>
    /// The robot is looked up by name each time; if no active object has that name, the flip is
    /// ignored.
    /// </summary>
    public virtual IEnumerator FlippedTile(string botName) {
        GameObject bot = GameObject.Find(botName);
        if (bot)
            ((PlayerControl) bot.GetComponent(typeof(PlayerControl))).CollectTileEnergy();
        yield break;
    }

    public virtual IEnumerator HidePistonGUI() {
        // The piston GUI stays visible for one second before the first PistonControl found hides
        // it.
        yield return new WaitForSeconds(1f);
        ((PistonControl) FindObjectOfType(typeof(PistonControl))).pistonGUI.gameObject.SetActive(false);
    }

    public virtual IEnumerator OpenPrisonDoor() {
        // The flag makes later calls do nothing, so the tween and the door sound start only once
        // per level.
        if (!isPrisonDoorOpen) {
            isPrisonDoorOpen = true;
            // Over 1.5 s the door rises 3 units along its local y axis and keeps its x and z.
            HOTween.To(prisonDoor.transform, 1.5f, new TweenParms()
                .Prop("localPosition", new Vector3(prisonDoor.transform.localPosition.x, prisonDoor.transform.localPosition.y + 3f, prisonDoor.transform.localPosition.z))
                .Ease(EaseType.EaseOutQuint));
            prisonDoor.audio.Play();
        }
        yield break;
    }

    public virtual void SavedRobot(string name) {
        // In single player, the first saved robot passes control to the other one if it was the
        // controlled one. In two-player mode the first save only counts. The second save, or any
        // later one, ends the level.
        savedRobots++;
        if (savedRobots < 2) {
            if (activeBot.name == name)
                SwitchPlayer();
            return;
        }

        int numPlayers = GetNumPlayers();
        // Seconds since FreePlayer, truncated: 83.7 s is stored as 83.
        int time = (int) (Time.time - startTime);
        // Drops the first six characters of the scene name. For a scene named "Level_12" this
        // gives "12", and the key becomes "Level_12_bestScore1P" in single player.
        string level = Application.loadedLevelName.Substring(6);
        string bestScore = "Level_" + level + "_bestScore" + numPlayers + "P";
        // Lower times are better. A new record also resets the name to "YOU" and marks the score
        // as not submitted.
        if (!PlayerPrefs.HasKey(bestScore) || time < PlayerPrefs.GetInt(bestScore)) {
            PlayerPrefs.SetInt(bestScore, time);
            PlayerPrefs.SetString("Level_" + level + "_bestScoreName" + numPlayers + "P", "YOU");
            PlayerPrefs.SetString("Level_" + level + "_submitted" + numPlayers + "P", "no");
        }
        // The unlocked level only ever rises and is capped at 28. Finishing level 12 stores 13 if
        // currentLevel was 12 or lower; finishing 28 stores at most 28.
        int nextLevel = Math.Min(UnityBuiltins.parseInt(level) + 1, 28);
        if (nextLevel > PlayerPrefs.GetInt("currentLevel", 1))
            PlayerPrefs.SetInt("currentLevel", nextLevel);
        Application.LoadLevel("Main_Menu");
    }

    public virtual IEnumerator DeadRobot(string reason) {
        // After two seconds the current scene reloads, which resets every field of this component.
        yield return new WaitForSeconds(2f);
        Application.LoadLevel(Application.loadedLevelName);
    }
}

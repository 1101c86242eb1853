/*
 * Runs a launch options screen. Start fills a popup with the display's supported resolutions in
 * the same order as the stored array, so a list index also indexes that array, and then restores
 * the saved choice. The checkboxes only set the fullscreen and show-at-launch flags. StartGame
 * applies the chosen mode, writes the choice to PlayerPrefs and loads the main menu, and the prefs
 * are flushed to disk on quit.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ResolutionSelectionControl : MonoBehaviour
{
    public UIPopupList resolutionList;
    public UICheckbox checkbox_fs_ON;
    public UICheckbox checkbox_fs_OFF;
    public UICheckbox checkbox_sal_ON;
    public UICheckbox checkbox_sal_OFF;

    private Resolution[] supportedResolutions;
    private float currentAspectRatio;
    private bool useFullScreen;
    private bool showAtLaunch;

    public virtual void Awake() {
        useFullScreen = false;
        showAtLaunch = true;
    }

    public virtual void Start () {
        supportedResolutions = Screen.resolutions;
        // Both sides are made float so the ratio keeps its fraction; 1920 by 1080 gives about
        // 1.78.
        currentAspectRatio = ((Screen.currentResolution.width * 1f)/(Screen.currentResolution.height * 1f));

        int i;
        for (i = 0; i < supportedResolutions.Length; i++)
            resolutionList.items.Add(supportedResolutions[i].width + " x " + supportedResolutions[i].height);

        if (PlayerPrefs.HasKey("WindowWidth")){
	        int savedWidth = PlayerPrefs.GetInt("WindowWidth");
        	int savedHeight = PlayerPrefs.GetInt("WindowHeight");

            if (PlayerPrefs.GetInt("UseFullScreen") == 1) {
                checkbox_fs_ON.isChecked = true;
                checkbox_fs_OFF.isChecked = false;
                useFullScreen = true;
            }
            else {
                checkbox_fs_ON.isChecked = false;
                checkbox_fs_OFF.isChecked = true;
                useFullScreen = false;
            }

            // If several entries match, the last one wins; if none does, the popup keeps its prior
            // selection.
            int k = 0;
            for (k = 0; k < supportedResolutions.Length; k++)
                if (supportedResolutions[k].width == savedWidth && supportedResolutions[k].height == savedHeight)
                    resolutionList.selection = resolutionList.items[k];
	    }
        else
            resolutionList.selection = resolutionList.items[resolutionList.items.Count-1];
	}

    public virtual void SwitchFullScreen() {
        // If neither box is checked, the flag keeps its old value.
        if (checkbox_fs_ON.isChecked)
            useFullScreen = true;

        if (checkbox_fs_OFF.isChecked)
            useFullScreen = false;
    }

    public virtual void SwitchShowAtLaunch() {
        if (checkbox_sal_ON.isChecked)
            showAtLaunch = true;

        if (checkbox_sal_OFF.isChecked)
            showAtLaunch = false;
    }

    public virtual void StartGame() {
        int chosenOne = resolutionList.items.IndexOf(resolutionList.selection);

        // The height comes from the width and the current screen's aspect ratio, not from the
        // listed height: 1200 wide at a ratio of 1.5 gives 800.
        Screen.SetResolution(supportedResolutions[chosenOne].width, UnityBuiltins.parseInt(supportedResolutions[chosenOne].width / currentAspectRatio), useFullScreen);

        PlayerPrefs.SetInt("WindowWidth", supportedResolutions[chosenOne].width);
        PlayerPrefs.SetInt("WindowHeight", supportedResolutions[chosenOne].height);

        if (useFullScreen)
            PlayerPrefs.SetInt("UseFullScreen", 1);
        else
            PlayerPrefs.SetInt("UseFullScreen", 0);

        if (showAtLaunch)
            PlayerPrefs.SetInt("ShowAtLaunch", 1);
        else
            PlayerPrefs.SetInt("ShowAtLaunch", 0);

        Application.LoadLevel("Main_Menu");
    }

    public virtual void OnApplicationQuit() {
        PlayerPrefs.Save();
    }

} //class ResolutionSelectionControl

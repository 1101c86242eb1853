/*
 * On click, passes this object to menuScript as the chosen level, but only while its renderer is
 * not visible and OuyaSDK.IsOUYA returns false.
 */
using UnityEngine;
using Holoville.HOTween;

[System.Serializable]
public class UIButton_LevelSelector : MonoBehaviour {
	
	public MainMenu_UiControl menuScript;
	
	
	void OnClick() {
	    
		if(!renderer.isVisible){
			if(OuyaSDK.IsOUYA())
				return;
	
			menuScript.ConfirmLevelSelection(this.gameObject);
			
		}
	}
}

/*
 * Gives a menu button arrow-key navigation through NGUI. OnKey picks the neighbour for the pressed
 * arrow, then either moves UICamera.selectedObject to it or asks the MainMenu_UiControl on the
 * object named MENU to select a level. A neighbour whose renderer is disabled is treated as a
 * level and passed by its name without the first five characters. The object named
 * MENU_numPlayersPlate is moved to only while it is active.
 */
using UnityEngine;

[System.Serializable]
public class UIButtonKeysLevelSelection : MonoBehaviour {
	
	public bool startsSelected;
	public UIButtonKeysLevelSelection selectOnClick;
	public UIButtonKeysLevelSelection selectOnUp;
	public UIButtonKeysLevelSelection selectOnDown;
	public UIButtonKeysLevelSelection selectOnLeft;
	public UIButtonKeysLevelSelection selectOnRight;
	
	private GameObject numPlayersBTN;
	
	void Awake(){
		numPlayersBTN = GameObject.Find("MENU_numPlayersPlate");
	}
	
	// Use this for initialization
	void Start () {
		// Takes the initial selection only if nothing is selected or the selected object is
		// inactive, so an earlier selection is kept.
		if(startsSelected)
			if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject))
            	UICamera.selectedObject = gameObject;
	}
	
	void OnKey ( KeyCode key  ){
        // Keys are ignored while this component is disabled or its object is inactive.
        if (enabled && NGUITools.GetActive(gameObject))
		{
			
            switch (key)
			{
            case KeyCode.LeftArrow:
				// Substring(5) needs a neighbour name of at least five characters; a shorter one
				// throws ArgumentOutOfRangeException.
				if(selectOnLeft != null){
					if(selectOnLeft.gameObject.name == "MENU_numPlayersPlate"){
						if(numPlayersBTN && numPlayersBTN.activeSelf)
							UICamera.selectedObject = numPlayersBTN;
						else
							GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel("currentLevel");
					}
					else if(!selectOnLeft.gameObject.renderer.enabled)
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel(selectOnLeft.gameObject.name.Substring(5));
					else
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel("currentLevel");
				}
                break;

			case KeyCode.RightArrow:
				if(selectOnRight != null){
					
					// From the players plate, Right selects the neighbour directly; from other
					// buttons, a visible neighbour sends the selection to START.
					if(gameObject.name == "MENU_numPlayersPlate")
						UICamera.selectedObject = selectOnRight.gameObject;
					else if(!selectOnRight.gameObject.renderer.enabled)
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel(selectOnRight.gameObject.name.Substring(5));
					else
						UICamera.selectedObject = GameObject.Find("START");
				}
                break;

			case KeyCode.UpArrow:
				if(selectOnUp != null){
					
					// BACK_LS and START move the selection vertically instead of selecting a
					// level.
					if(gameObject.name == "BACK_LS" || gameObject.name == "START")
						UICamera.selectedObject = selectOnUp.gameObject;
					else if(!selectOnUp.gameObject.renderer.enabled)
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel(selectOnUp.gameObject.name.Substring(5));
					else
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel("currentLevel");
				}
                break;

			case KeyCode.DownArrow:
				if(selectOnDown != null){
					if(gameObject.name == "BACK_LS" || gameObject.name == "START")
						UICamera.selectedObject = selectOnDown.gameObject;
					else if(selectOnDown.gameObject.name == "MENU_numPlayersPlate"){
						// If the plate is inactive, Down toward it does nothing.
						if(numPlayersBTN && numPlayersBTN.activeSelf)
							UICamera.selectedObject = numPlayersBTN;
					}
					else if(!selectOnDown.gameObject.renderer.enabled)
						GameObject.Find("MENU").GetComponent<MainMenu_UiControl>().SelectLevel(selectOnDown.gameObject.name.Substring(5));
					else if(numPlayersBTN && numPlayersBTN.activeSelf)
						UICamera.selectedObject = numPlayersBTN;
				}
                break;
            }
        }
    }
	
	/// <summary>
	/// Moves the selection to selectOnClick when it is set and this component is enabled.
	/// </summary>
	void OnClick(){
        if (enabled && selectOnClick != null)
			UICamera.selectedObject = selectOnClick.gameObject;
        
    }
}

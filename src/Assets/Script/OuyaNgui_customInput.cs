/*
 * Turns the active InControl gamepad's input into NGUI menu navigation and menu actions. On each
 * frame, Update calls GamepadNguiInput, which first records whether the loaded level is
 * "Main_Menu" and caches its MainMenu_UiControl. It then passes Action1 and Action2 presses to
 * ButtonPressed as "O" and "A". Left stick and d-pad directions become arrow-key OnKey
 * notifications for the selected NGUI object, sent once per tilt or press. ButtonPressed acts only
 * while isMainMenu is set, choosing a menu method by the selected object's name.
 */
using UnityEngine;
using InControl;
 
[System.Serializable]
public class OuyaNgui_customInput : MonoBehaviour
{
	/// <summary>
	/// Edge latches for the left stick: true means the next tilt past 0.3 may send a key. Sending
	/// clears the flag, and it is set again once the axis falls back within ±0.3.
	/// </summary>
	private bool acceptInputUP = true;	
	private bool acceptInputDOWN = true;
	private bool acceptInputLEFT = true;
	private bool acceptInputRIGHT = true;
	
	/// <summary>
	/// D-pad latches, kept apart from the stick ones so that each source repeats on its own.
	/// </summary>
	private bool acceptInputDUP = true;	
	private bool acceptInputDDOWN = true;
	private bool acceptInputDLEFT = true;
	private bool acceptInputDRIGHT = true;
	
	// Main menu reference
	private bool isMainMenu;
	private MainMenu_UiControl mainMenuScript;
	private bool isAMAZONSB = false;
	private bool isGAMESTICK = false;
		
	public virtual void Update()
	{
		GamepadNguiInput();
	}

	public virtual void GamepadNguiInput()
	{
        if (Application.loadedLevelName == "Main_Menu")
		{
			isMainMenu = true;
			// Found again on every frame in the main menu, so ButtonPressed always uses the
			// reference from the latest GamepadNguiInput call.
			mainMenuScript = (MainMenu_UiControl) GameObject.Find("MENU").GetComponent(typeof(MainMenu_UiControl));
		}else
			isMainMenu = false;

		////// BUTTONS

		// O BUTTON PRESSED
		if(InputManager.ActiveDevice.Action1.WasPressed)
		{
			ButtonPressed("O");
		}
		
		// A BUTTON PRESSED
		if(InputManager.ActiveDevice.Action2.WasPressed)
		{
			ButtonPressed("A");
		}

		// N ANALOG DIRECTIONAL		
		if(InputManager.ActiveDevice.LeftStickVector.y > 0.3f)
		{
			// Example: holding the stick at y = 0.8 for ten frames sends one UpArrow. Easing to
			// 0.3 or below resets the latch, and the next push sends another.
			if(acceptInputUP)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.UpArrow);
				acceptInputUP = false;
			}
		}else
			acceptInputUP = true;
		
		// S CONTROLLER ANALOG DIRECTIONAL		
		if(InputManager.ActiveDevice.LeftStickVector.y < -0.3f)
		{
			if(acceptInputDOWN)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.DownArrow);
				acceptInputDOWN = false;
			}
		}else
			acceptInputDOWN = true;

		// W CONTROLLER ANALOG DIRECTIONAL	
		if(InputManager.ActiveDevice.LeftStickVector.x < -0.3f)
		{
			if(acceptInputLEFT)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.LeftArrow);
				acceptInputLEFT = false;
			}
		}else
			acceptInputLEFT = true;
		
		// E CONTROLLER ANALOG DIRECTIONAL	
		if(InputManager.ActiveDevice.LeftStickVector.x > 0.3f)
		{
			if(acceptInputRIGHT)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.RightArrow);
				acceptInputRIGHT = false;
			}
		}else
			acceptInputRIGHT = true;
		// N CONTROLLER DIRECTIONAL		
		if(InputManager.ActiveDevice.DPadUp)
		{
			if(acceptInputDUP)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.UpArrow);
				acceptInputDUP = false;
			}
		}else
			acceptInputDUP = true;
		
		// S CONTROLLER DIRECTIONAL		
		if(InputManager.ActiveDevice.DPadDown)
		{
			if(acceptInputDDOWN)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.DownArrow);
				acceptInputDDOWN = false;
			}
		}else
			acceptInputDDOWN = true;

		// W CONTROLLER DIRECTIONAL	
		if(InputManager.ActiveDevice.DPadLeft)
		{
			if(acceptInputDLEFT)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.LeftArrow);
				acceptInputDLEFT = false;
			}
		}else
			acceptInputDLEFT = true;
		
		// E CONTROLLER DIRECTIONAL	
		if(InputManager.ActiveDevice.DPadRight)
		{
			if(acceptInputDRIGHT)
			{
				UICamera.Notify(UICamera.selectedObject, "OnKey", KeyCode.RightArrow);
				acceptInputDRIGHT = false;
			}
		}else
			acceptInputDRIGHT = true;
	}
	//---END GAMEPAD NGUI INPUT 
	
	//--BUTTON PRESSED
	
	public virtual void ButtonPressed(string btn)
	{
		switch(btn)
		{
			case "O":
			if(isMainMenu)
			{
				// The checks run in order: BUY first, then any name starting with "lock" (ordinal,
				// case-sensitive), which passes the selected object itself to level confirmation,
				// and only then the exact-name switch.
				if(UICamera.selectedObject.name == "BUY")
				{
					mainMenuScript.GoToBuy();
				}
				
				else if (UICamera.selectedObject.name.StartsWith("lock", System.StringComparison.Ordinal))
				{
					mainMenuScript.ConfirmLevelSelection(UICamera.selectedObject);
				}else
				switch(UICamera.selectedObject.name)
				{
					case "PLAY":
//	protection for play button, want z/m/o/ouya button not trigger when just back from ouya store
						if (Time.timeSinceLevelLoad>1)
							mainMenuScript.GoToLevelSelection();
						break;
					case "CONF":
						mainMenuScript.GoToConf();
						break;
					case "CREDITS":
						mainMenuScript.GoToCredits();
						break;
					case "EXIT":
						// ShowExitDialog is a coroutine, so it only runs when started through
						// StartCoroutine.
						StartCoroutine (mainMenuScript.ShowExitDialog());
					break;
					case "CREDITSBACK":
						mainMenuScript.GoToStart();
						break;
					case "BACK":
						mainMenuScript.SaveOptionsAndGoToStart();
						break;
					case "BACK_LS":
						mainMenuScript.GoToStart();
						break;
					case "MENU_numPlayersPlate":
						mainMenuScript.SwitchMultiplayer();
						break;
					case "START":
						mainMenuScript.LoadLevel();
						break;
					default:
						break;
				}
			}
				
			break;
			
			// A BUTTON 
			case "A":
				// IF ITS THE MAINMENU
				if(isMainMenu)
				{
					// On the main menu, A means back no matter which object is selected.
					mainMenuScript.GoBack();
				}
			break;
		}
	} // end ButtonPressed 
}

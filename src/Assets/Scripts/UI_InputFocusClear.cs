/*
 * Manages a placeholder in an NGUI text field. The first selection shows "...", a later selection
 * while "..." remains shows "NO NAME", and otherwise the last typed text comes back. OnInput
 * strips a leading "...", so "...abc" becomes "abc", and submitting selects nextButton.
 */
using UnityEngine;

[System.Serializable]
public class UI_InputFocusClear : MonoBehaviour {
	
	public UIInput inputField;
	
	private string enteredText;
	
	void Start () {
		enteredText = string.Empty;
	}
	
	void OnSelect() {
	    Select();
	}
	
	public void Select() {
	    if (enteredText == string.Empty) {
	        inputField.text = "...";
			inputField.defaultText = "...";
			enteredText = "...";
	    } else if (inputField.text == "...") {
	        inputField.text = "NO NAME";
			inputField.defaultText = "NO NAME";
	    } else {
	        inputField.text = enteredText;	
			inputField.defaultText = enteredText;
		}
	}
	
	void OnInput(){
		if(inputField.text.Length >= 3 && inputField.text.Substring(0, 3) == "..."){
			inputField.text = inputField.text.Substring(3, inputField.text.Length - 3);
		}
		enteredText = inputField.text;
	}
	
	void OnSubmit(){
		UICamera.selectedObject = GameObject.Find("nextButton");
	}
}

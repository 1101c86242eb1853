/*
 * Reports through IsPressed whether a new touch hit this object's collider, casting a ray from the
 * main camera up to 200 units for each touch that begins.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TouchButton : MonoBehaviour {

	
	/// <summary>
	/// When false, a hit counts as pressed for one frame only, and registerTouch blocks new presses
	/// until the pressing finger ends or is canceled. When true, IsPressed stays true until that
	/// finger lifts.
	/// </summary>
	public bool autoFire;

	private Ray ray;
	private RaycastHit hit;
	
	private bool isTouching;
	private int touchID;	

	private bool registerTouch;
 
	void Start () {
	
		isTouching = false;
		
		registerTouch = true;

	}
	
	void Update () {
		
			
			
    		foreach(Touch touch in Input.touches){
			GameObject.Find("DEBUG").GetComponent<GUIText>().text = "registerTouch is set to: " + registerTouch + " and isTouching is: " + isTouching;
			    if(touch.phase == TouchPhase.Began && registerTouch){
			        ray = Camera.main.ScreenPointToRay(touch.position);
			         
			        if(collider.Raycast(ray, out hit, 200f)){ 
			            isTouching = true;
			            touchID = touch.fingerId;
						if(!autoFire)
							StartCoroutine(DeactivateButton());
			        }
			    }
			    else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
			        if(touch.fingerId == touchID){
			            registerTouch = true;
			            isTouching = false;
			        }
			    }
			}
	}

	
	public IEnumerator DeactivateButton(){
	
		// Waits one frame so that pollers can see the press before it is cleared.
		yield return null;
		
		isTouching = false;
		registerTouch = false;
	}
	
	
	public bool IsPressed(){
		return isTouching;
	}
	
	

}

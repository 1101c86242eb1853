/*
 * Acts as a pressure switch. objectsPushing counts the colliders inside the trigger. The first
 * entry tweens this button down and targetObject to its lowered height, and the last exit reverses
 * both and plays targetObject's audio.
 */
using UnityEngine;
using Holoville.HOTween;

[System.Serializable]
public class SquaredButtonControl : MonoBehaviour {

	public GameObject targetObject;
	public bool staysOn = false;
	
	private int objectsPushing;
	
	void Start () {
		objectsPushing = 0;
	}
	
	void OnTriggerEnter(Collider hit){

		objectsPushing++;
		
		// Only the change from 0 to 1 animates, so with two objects inside, one leaving keeps the
		// button pressed.
		if(objectsPushing == 1){
			HOTween.To(transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(transform.localPosition.x, -0.14f, transform.localPosition.z)).Ease (EaseType.EaseOutCubic));
			HOTween.To(targetObject.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(targetObject.transform.localPosition.x, -4.8847f, targetObject.transform.localPosition.z)).Ease (EaseType.EaseOutCubic));
			if(!targetObject.audio.isPlaying)
				targetObject.audio.Play();
		}
	}
	
	void OnTriggerExit(Collider hit){
		// With staysOn set the count never drops, so once pressed the button and target stay
		// lowered.
		if(!staysOn){
			objectsPushing--;
			
			if(objectsPushing == 0){
				HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(transform.localPosition.x, 0, transform.localPosition.z)).Ease (EaseType.EaseOutCubic));
				HOTween.To(targetObject.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(targetObject.transform.localPosition.x, -1.14f, targetObject.transform.localPosition.z)).Ease (EaseType.EaseOutCubic));
				targetObject.audio.Play();
			}
		}
	}
}

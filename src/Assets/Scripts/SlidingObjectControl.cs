/*
 * Moves the object back and forth in local space between a top-left corner (leftX, topY) and a
 * bottom-right corner (rightX, bottomY). When isLoop is set it instead jumps back to the start
 * corner on arrival. Update advances it each frame while isMoving is true, and on arrival it
 * either snaps or starts ReverseDirection. ReverseDirection clears isMoving, may shake cameras and
 * play audio, waits the rest time and flips direction. OnWillRenderObject records which named
 * cameras drew the object, and Update clears those flags at its end, so ReverseDirection sees the
 * previous frame's visibility.
 */
using UnityEngine;
using System.Collections;

public enum directions{
	LT_to_RB,
	RB_to_LT
}

[System.Serializable]
public class SlidingObjectControl : MonoBehaviour {

	public float leftX;
	public float topY;
	public float rightX;
	public float bottomY;
	public float speedForward;
	public float speedBackward;
	public float restTimeLT;
	public float restTimeRB;
	public bool shake = false;
	public float shakeForceX;
	public float shakeForceY;
	public bool playAudioOnTransit = false;
	public bool playAudioOnLT = false;
	public bool playAudioOnRB = false;
	public float playAudioOnLTOffsetSecs = 0f;
	public float playAudioOnRBOffsetSecs = 0f;
	public float playAudioPitch = 1f;
	
	
	
	/// <summary>
	/// Current leg of travel; only ReverseDirection changes it, and only after the rest wait.
	/// </summary>
	public directions direction = directions.LT_to_RB;
	
	public bool isLoop;
	
	private GameObject singlePlayerCamera;
	private GameObject multiPlayerCameraL;
	private GameObject multiPlayerCameraR;
	
	/// <summary>
	/// Set in OnWillRenderObject and cleared at the end of each moving Update; ReverseDirection
	/// reads them to shake only the cameras that rendered this object.
	/// </summary>
	private bool shakeSinglePlayerCamera = false;
	private bool shakeMultiPlayerCameraL = false;
	private bool shakeMultiPlayerCameraR = false;
	
	private float currentX;
	private float currentY;
	/// <summary>
	/// False while ReverseDirection rests, which stops Update from moving the object or starting a
	/// second reversal.
	/// </summary>
	private bool isMoving;
	
	
	void Start () {
		isMoving = true;
		
		if(playAudioOnTransit)
			StartCoroutine(PlayAudioDelayed(0));
		
		singlePlayerCamera = GameObject.Find("SinglePlayerCamera");
		multiPlayerCameraL = GameObject.Find("MultiplayerCameraL");
		multiPlayerCameraR = GameObject.Find("MultiplayerCameraR");
	}
	
	void Update () {
		
		if(isMoving){
			currentX = gameObject.transform.localPosition.x;
			currentY = gameObject.transform.localPosition.y;
			
			if(direction == directions.LT_to_RB){
				// X and Y advance independently, so one axis can arrive first and wait for the
				// other. With speedForward 2 and deltaTime 0.5 each step is 1 unit, and any
				// overshoot is clamped by the snap below.
				if(currentX < rightX)
					SetLocalX(gameObject.transform.localPosition.x + speedForward * Time.deltaTime);

				if(currentY > bottomY)
					SetLocalY(gameObject.transform.localPosition.y - speedForward * Time.deltaTime);

				// Reached only once both axes have arrived; writing the exact corner keeps
				// overshoot from carrying into the next leg.
				if(currentX >= rightX && currentY <= bottomY){
					
					currentX = rightX;
					SetLocalX(currentX);
					currentY = bottomY;
					SetLocalY(currentY);
					
					
					// In loop mode the object jumps straight to the opposite corner and keeps
					// moving without resting.
					if(isLoop){
						SetLocalX(leftX);
						SetLocalY(topY);
					}
					else
						StartCoroutine(ReverseDirection());
				}
			}
			else{
				if(currentX > leftX)
					SetLocalX(gameObject.transform.localPosition.x - speedBackward * Time.deltaTime);

				if(currentY < topY)
					SetLocalY(gameObject.transform.localPosition.y + speedBackward * Time.deltaTime);

				if(currentX <= leftX && currentY >= topY){
					
					currentX = leftX;
					SetLocalX(currentX);
					currentY = topY;
					SetLocalY(currentY);
					
					if(isLoop){
						SetLocalX(rightX);
						SetLocalY(bottomY);
					}
					else
						StartCoroutine(ReverseDirection());
				}
			}
			
			// Cleared after the arrival check because StartCoroutine runs ReverseDirection up to
			// its first yield at once, so it reads these flags before they are reset.
			shakeSinglePlayerCamera = false;
			shakeMultiPlayerCameraL = false;
			shakeMultiPlayerCameraR = false;
		}
	}
	
	private void SetLocalX(float x){
		Vector3 position = gameObject.transform.localPosition;
		position.x = x;
		gameObject.transform.localPosition = position;
	}
	
	private void SetLocalY(float y){
		Vector3 position = gameObject.transform.localPosition;
		position.y = y;
		gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Shake and RB audio happen on arrival at the bottom-right corner, before the rest. LT audio
	/// plays only after the rest that follows arrival at the top-left corner.
	/// </summary>
	public IEnumerator ReverseDirection(){
		
		isMoving = false;
		if(playAudioOnTransit)
			audio.Stop();
		
		if(direction == directions.LT_to_RB){
			// Needs the renderer to be visible to some camera, then shakes only the cameras whose
			// flag was set.
			if(shake && renderer.isVisible){
				if(shakeSinglePlayerCamera)
					singlePlayerCamera.GetComponent<CameraFollow>().Shake(shakeForceX, shakeForceY);	
				if(shakeMultiPlayerCameraL)
					multiPlayerCameraL.GetComponent<CameraFollow>().Shake(shakeForceX, shakeForceY);	
				if(shakeMultiPlayerCameraR)
					multiPlayerCameraR.GetComponent<CameraFollow>().Shake(shakeForceX, shakeForceY);	
				
			}
			
			if(playAudioOnRB)
				StartCoroutine(PlayAudioDelayed(playAudioOnRBOffsetSecs));
			
			yield return new WaitForSeconds(restTimeRB);
			direction = directions.RB_to_LT;
		}else{
			yield return new WaitForSeconds(restTimeLT);
			direction = directions.LT_to_RB;
			
			if(playAudioOnLT)
				StartCoroutine(PlayAudioDelayed(playAudioOnLTOffsetSecs));

		}
		isMoving = true;
		
		
		if(playAudioOnTransit)
			StartCoroutine(PlayAudioDelayed(0));
	}
	
	
	public float GetSpeedForward(){
		return speedForward;
	}

	public float GetSpeedBackward(){
		return speedBackward;
	}
	
	void OnWillRenderObject() {
		if(singlePlayerCamera == Camera.current.gameObject)
			shakeSinglePlayerCamera = true;
		if(multiPlayerCameraL == Camera.current.gameObject)
			shakeMultiPlayerCameraL = true;
		if(multiPlayerCameraR == Camera.current.gameObject)
			shakeMultiPlayerCameraR = true;
    	
	}
	
	public IEnumerator PlayAudioDelayed(float secs){
		yield return new WaitForSeconds(secs);
		
		audio.pitch = playAudioPitch;
		audio.Play();
	}
	
	/// <summary>
	/// While something touches this object and the parent is named "cintaTransportadora", the
	/// touching object is pushed along world X by speedForward per second on each contact callback.
	/// </summary>
	void OnCollisionStay(Collision hit){
		
		if(transform.parent.name == "cintaTransportadora"){
			Vector3 position = hit.transform.position;
			position.x += speedForward * Time.deltaTime;
			hit.transform.position = position;
		}
	}
}

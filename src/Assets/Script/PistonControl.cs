using UnityEngine;

[System.Serializable]
public class PistonControl : MonoBehaviour {

	private float startY;										// Start position

	public float endY; 											// End position of y coordenate
	public float speed;											// movement speed
	public AudioSource ambientSFX;								// Ambient + Cogs SFX
		public AudioSource pistonSFX;							// Piston moving sound
		public AudioSource pistonStopSFX;						// Piston stop sound
	public UISlider pistonGUI;									// Piston gui form bar
	private bool isMoving;
	
	private GameObject cog1, cog2;
	private GameObject globalObject;
	private Common commonScript;

	// Use this for initialization
	public void Start () {
		// The bar reads 0 at startY and 1 at endY; e.g. startY 10, endY 0, y 5 gives 1 - 0.5 =
		// 0.5.
		startY = transform.localPosition.y;
		isMoving = true;
		cog1 = GameObject.Find("piston_cog1");
		cog2 = GameObject.Find("piston_cog2");
		
		globalObject = GameObject.Find("Global");
		commonScript = (Common) globalObject.GetComponent(typeof(Common));
		
		
	}
	
	// Update is called once per frame
	public void Update () {

		if (isMoving) {
			// No clamp: the last step can pass endY, pushing the bar slightly over 1. Starting at
			// or below endY stops on the first frame.
			if (transform.localPosition.y > endY) {
				// Move piston
				float temp_y = transform.localPosition.y - (speed * Time.deltaTime);
				Vector3 _temp_vector = transform.localPosition;
				_temp_vector.y = temp_y;
				transform.localPosition = _temp_vector;
				
				// Rotate cogs
				float temp_angle1 = cog1.transform.eulerAngles.z + (speed * Time.deltaTime * 11.3f);
				Vector3 _temp_angle1 = cog1.transform.eulerAngles;
				_temp_angle1.z = temp_angle1;
				cog1.transform.eulerAngles = _temp_angle1;
				
				float temp_angle2 = cog2.transform.eulerAngles.z - (speed * Time.deltaTime * 11.3f);
				Vector3 _temp_angle2 = cog2.transform.eulerAngles;
				_temp_angle2.z = temp_angle2;
				cog2.transform.eulerAngles = _temp_angle2;
				
				//NGUI progressbar control
				pistonGUI.sliderValue = 1-(endY-transform.localPosition.y)/(endY-startY);
				
			} else {
				Debug.Log("Piston FINISHED");
				Stop();
			}
		}

	}


	public virtual void Stop()
	{
		// Cleared first so Update never calls Stop a second time.
		isMoving = false;
		GameObject[] cogScenary = null;
		
		// Obtenemos los objetos COG Y PISTONS
		cogScenary = GameObject.FindGameObjectsWithTag("SceneryCog");
		// Each SceneryCog-tagged object is expected to carry a CogControl.
		foreach(GameObject cog in cogScenary)
		{
			// Recorremos tods los objetos con componente CogControl.cs
			CogControl cogObject = cog.GetComponent("CogControl") as CogControl;
	
			cogObject.Stop_cog();
			
		}
		
		// Stop pinston and play stop SFX
		pistonStopSFX.Play();
		pistonSFX.Stop();	// Stops piston moving sfx
		StartCoroutine(commonScript.HidePistonGUI()); // hides piston control on gui

		Debug.Log("Piston STOPPED");
	}
}

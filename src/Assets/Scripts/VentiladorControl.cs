/*
 * Spins helix about its Y axis at rotSpeed degrees per second, so 90 at a deltaTime of 0.02 adds
 * 1.8 degrees, and exposes upForce for other scripts to read.
 */
using UnityEngine;

[System.Serializable]
public class VentiladorControl : MonoBehaviour {

	public GameObject helix;
	public float upForce;
	public float rotSpeed;	

	void Update () {
		Quaternion rotation = helix.transform.rotation;
		Vector3 angles = rotation.eulerAngles;
		angles.y = helix.transform.rotation.eulerAngles.y + rotSpeed*Time.deltaTime;
		rotation.eulerAngles = angles;
		helix.transform.rotation = rotation;
	}
	
	public float GetUpForce(){
		return upForce;
	}
}

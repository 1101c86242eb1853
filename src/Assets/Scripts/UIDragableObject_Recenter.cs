/*
 * Records the starting local X in Start; Recenter puts the object back at that X, keeping Y and Z.
 */
using UnityEngine;

[System.Serializable]
public class UIDragableObject_Recenter : MonoBehaviour {
	
private float xPos;
	
	void Start () {
		xPos = transform.localPosition.x;
	}
	
	void Recenter () {
		Vector3 position = transform.localPosition;
		position.x = xPos;
		transform.localPosition = position;
	}
}

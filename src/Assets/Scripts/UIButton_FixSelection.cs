/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using Holoville.HOTween;

[System.Serializable]
public class UIButton_FixSelection : MonoBehaviour {
	
}

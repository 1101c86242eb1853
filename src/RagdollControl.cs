/*
 * Pins the object to the z = 0 plane on every physics step by clearing its z position, wherever
 * physics pushed it.
 */
using System;
using UnityEngine;

[Serializable]
public class RagdollControl : MonoBehaviour
{
    public Transform robot_3Dmodel;

    private GameObject Global;
    private Common commonScript;

    public virtual void Start () {
	}
	
	public virtual void FixedUpdate () {
        Vector3 position = transform.position;
        position.z = 0;
        transform.position = position;
	}

} //class RagdollControl

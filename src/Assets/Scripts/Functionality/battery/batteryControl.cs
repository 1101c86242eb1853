/*
 * Spins the object about its local Y axis at a steady rate.
 */
using System;
using UnityEngine;

[Serializable]
public class batteryControl : MonoBehaviour
{
    public void Update ()
    {
        // Multiplying by Time.deltaTime makes this 100 degrees per second; at 60 fps each frame
        // adds about 1.67 degrees.
        float y = transform.localRotation.eulerAngles.y + Time.deltaTime*100f;
        Quaternion localRotation = transform.localRotation;
        Vector3 eulerAngles = localRotation.eulerAngles;
        eulerAngles.y = y;
        localRotation.eulerAngles = eulerAngles;
        transform.localRotation = localRotation;
    }

    public void Main ()
    {
    }
}

using System;
using UnityEngine;

[Serializable]
public class batteryControl : MonoBehaviour
{
    public void Update ()
    {
        float y = transform.localRotation.eulerAngles.y + Time.deltaTime*100f;
        Quaternion localRotation = transform.localRotation;
        Vector3 eulerAngles = localRotation.eulerAngles;
        float newY;
        eulerAngles.y = newY = y;
        Vector3 newEulerAngles;
        localRotation.eulerAngles = newEulerAngles = eulerAngles;
        Quaternion newRotation;
        transform.localRotation = newRotation = localRotation;
    }

    public void Main ()
    {
    }
}

/*
 * Spins the object each frame about one local Euler axis at speed*100 degrees per second until
 * Stop_cog is called. Nothing in this class starts it again.
 */
using UnityEngine;
using System;

public enum axis{
    X,
    Y,
    Z
}

[System.Serializable]
public class CogControl : MonoBehaviour
{
    public float speed;
    public axis rotationAxis = axis.Z;

    private bool isMoving;

    public virtual void Start()
    {
        isMoving = true;
    }

    public virtual void Update()
    {
        if (isMoving)
        {
            Vector3 angles = transform.localEulerAngles;
            if (rotationAxis == axis.X)
                angles.x += speed * 100 * Time.deltaTime;
            else
                if (rotationAxis == axis.Y)
                    angles.y += speed * 100 * Time.deltaTime;
                else
                    if (rotationAxis == axis.Z)
                        angles.z += speed * 100 * Time.deltaTime;
                    else
                        angles.z += speed * 100 * Time.deltaTime;
            transform.localEulerAngles = angles;
        }
    }

    public virtual void Stop_cog()
    {
        isMoving = false;
    }

    public virtual void Main()
    {
    }
}

/*
 * Scales a target to 1.5 while this object is UICamera's selected object, and resets it to 1
 * otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class scaleOnSelect : MonoBehaviour
{
    public GameObject target;

    public void Update ()
    {
        if (UICamera.selectedObject == gameObject)
            target.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        else
            target.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void Main ()
    {
    }
}

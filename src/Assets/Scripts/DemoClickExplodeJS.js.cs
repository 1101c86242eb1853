/*
 * One second after Start, cracks the assigned ExploderObject, and the crack callback then explodes
 * the cracked pieces.
 */
using System;
using UnityEngine;
[System.Serializable]
public class DemoClickExplodeJS : MonoBehaviour
{
    public ExploderObject Exploder;

    public virtual void Start()
    {
        Invoke("Crack", 1);
    }

    public virtual void Crack()
    {
        Debug.Log("Cracking...");
        Exploder.Crack(OnCracked);
    }

    public virtual void OnCracked()
    {
        Debug.Log("Exploding...");
        Exploder.ExplodeCracked();
    }

    public virtual void Main()
    {
    }
}

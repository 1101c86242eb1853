// Stand-in for ExploderObject (the Exploder mesh-destruction package): the callbacks the scripts wait for, at once; no pieces.
using System;
using UnityEngine;

public class ExploderObject : MonoBehaviour
{
    public enum ExplosionState { ExplosionStarted, ExplosionFinished }

    public delegate void OnExplosion(float timeMS, ExplosionState state);
    public delegate void OnCracked();

    bool cracked;

    // The explosion takes no time here, so both callbacks come at once.
    public void Explode(OnExplosion callback)
    {
        if (callback == null) return;
        callback(0f, ExplosionState.ExplosionStarted);
        callback(0f, ExplosionState.ExplosionFinished);
    }

    public void Crack(OnCracked callback)
    {
        cracked = true;
        if (callback != null) callback();
    }

    public void ExplodeCracked()
    {
        if (!cracked) return;
        cracked = false;
        gameObject.SetActive(false);
    }
}

/*
 * Moves this object back and forth along its local X axis between leftX and rightX, pausing at
 * each end. Update moves it each frame and, once it reaches a limit, snaps it there and starts
 * ReverseDirection. During the pause the trigger, particles and sound are switched on; afterwards
 * they are switched off, the direction flips, and the two bots are demagnetized. Start must run
 * before the first pause, because common_script is looked up there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// L_to_R moves toward larger X at speedForward; R_to_L moves toward smaller X at speedBackward.
/// </summary>
public enum magnetDirections{
    L_to_R,
    R_to_L
}

[System.Serializable]
public class MagnetControl : MonoBehaviour {

    /// <summary>
    /// Limits are in local space, and the movement assumes leftX is less than rightX.
    /// </summary>
    public float leftX;
    public float rightX;
    public float speedForward;
    public float speedBackward;
    public float restTimeL;
    public float restTimeR;
    public Collider magnetTrigger;
    public ParticleSystem magnetParticles;
    public AudioSource magnetSFX;

    private GameObject Global;
    private Common common_script;
    private PlayerControl botScript;

    public magnetDirections direction = magnetDirections.L_to_R;
    private float currentX;
    /// <summary>
    /// Update moves the object only while this is true. It is cleared for the whole pause, so each
    /// arrival at an end starts only one coroutine.
    /// </summary>
    private bool isMoving;

    public virtual void Start() {
        isMoving = true;
        magnetTrigger.enabled = false;
        //get a reference to the Common script attached to the game object "Global"
        Global = GameObject.Find("Global");
        common_script = (Common)Global.GetComponent(typeof(Common));
    }

    public virtual void Update() {
        if (isMoving) {
            currentX = gameObject.transform.localPosition.x;

            if (direction == magnetDirections.L_to_R) {
                // currentX is read before the step, so the clamp can come one frame late. For
                // example, with rightX 5, speed 2 and dt 0.1, x goes from 4.9 to 5.1, and the next
                // frame snaps it back to 5.
                if (currentX < rightX)
                    gameObject.transform.localPosition = new Vector3((gameObject.transform.localPosition.x + speedForward * Time.deltaTime), gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

                if (currentX >= rightX) {
                    currentX = rightX;
                    gameObject.transform.localPosition = new Vector3(currentX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                    StartCoroutine(ReverseDirection());
                }
            }

            else {
                if (currentX > leftX)
                    gameObject.transform.localPosition = new Vector3((gameObject.transform.localPosition.x - speedBackward * Time.deltaTime), gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

                if (currentX <= leftX) {
                    currentX = leftX;
                    gameObject.transform.localPosition = new Vector3(currentX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                    StartCoroutine(ReverseDirection());
                }
            }
        }
    }

    /// <summary>
    /// The pause is restTimeR after reaching the right end and restTimeL after reaching the left
    /// end.
    /// </summary>
    public virtual IEnumerator ReverseDirection() {
        isMoving = false;
        magnetTrigger.enabled = true;
        magnetParticles.Play();
        magnetSFX.Play();

        if (direction == magnetDirections.L_to_R) {
            yield return new WaitForSeconds(restTimeR);
            direction = magnetDirections.R_to_L;
        }

        else {
            yield return new WaitForSeconds(restTimeL);
            direction = magnetDirections.L_to_R;
        }

        isMoving = true;
        magnetTrigger.enabled = false;
        magnetParticles.Stop();
        magnetSFX.Stop();

        // Bots are found by name each time, and a bot that is absent is skipped.
        GameObject whiteBot = GameObject.Find("WhiteBot");
        GameObject blackBot = GameObject.Find("BlackBot");

        // With one player, both bots are demagnetized, but only the one that is Common.activeBot
        // gets control back. Otherwise both get control back.
        if (common_script.GetNumPlayers() == 1) {
            if (whiteBot) {
                botScript = (PlayerControl)whiteBot.GetComponent(typeof(PlayerControl));
                botScript.Demagnetized();
                if (Common.activeBot == whiteBot)
                    botScript.ActivateControl();
            }

            if (blackBot) {
                botScript = (PlayerControl)blackBot.GetComponent(typeof(PlayerControl));
                botScript.Demagnetized();
                if (Common.activeBot == blackBot)
                    botScript.ActivateControl();
            }
        }

        else {
            if (whiteBot) {
                botScript = (PlayerControl)whiteBot.GetComponent(typeof(PlayerControl));
                botScript.Demagnetized();
                botScript.ActivateControl();
            }

            if (blackBot) {
                botScript = (PlayerControl)blackBot.GetComponent(typeof(PlayerControl));
                botScript.Demagnetized();
                botScript.ActivateControl();
            }
        }
    }

    public virtual float GetSpeedForward() {
        return speedForward;
    }

    public virtual float GetSpeedBackward() {
        return speedBackward;
    }
}

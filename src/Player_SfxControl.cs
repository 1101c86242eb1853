/*
 * Restarts the footstep sound on each PlayFootstep call, but plays it only while the assigned
 * controller is grounded.
 */
using System;
using UnityEngine;

[Serializable]
public class Player_SfxControl : MonoBehaviour
{
    public AudioSource footStepsSFX;
    public CharacterController botController;
    public virtual void PlayFootstep(){
        if (footStepsSFX.isPlaying)
            footStepsSFX.Stop();

        if (botController.isGrounded)
            footStepsSFX.Play();
    }

} //class Player_SfxControl

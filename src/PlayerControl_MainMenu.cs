/*
 * Drives a main-menu character that only falls and lands: FixedUpdate adds gravity to a shared
 * velocity and moves the CharacterController, a floor hit ends the fall and plays the landing
 * clip, and Update returns to idle once that clip has faded out. The isFalling flag links the
 * three: it is set on the first downward step in the air and cleared by the landing hit.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerControl_MainMenu : MonoBehaviour
{
    public Transform player_3Dmodel;
    public float player_weight = 2;
    GameObject cam;
    Vector3 moving_direction;
    float gravity;
    CharacterController player;
    Transform plug_A;
    Transform plug_B;

    bool isFalling;
	
	public virtual void Start () {
        cam = GameObject.Find("Camera");
        plug_A = player_3Dmodel.Find("plug_A");
        plug_B = player_3Dmodel.Find("plug_B");
        plug_B.renderer.enabled = false;

        gravity = -20;
        player = (CharacterController) GetComponent(typeof(CharacterController));

        isFalling = false;
	}
	
	public virtual void Update () {
        if (!isFalling && player_3Dmodel.animation["jumpLand"].weight == 0)
            player_3Dmodel.animation.CrossFade("idle", 0.5f * Time.deltaTime);
	}
	
	public virtual void FixedUpdate () {
        Apply_gravity();
        player.Move(moving_direction * Time.deltaTime);
	}

    public virtual void Apply_gravity() {        
        if (!player.isGrounded) {            
            // Velocity drops by weight times gravity per second; with weight 2 that is -40 per
            // second, or -0.8 over a 0.02 second step.
            moving_direction.y = moving_direction.y + player_weight * gravity * Time.deltaTime;           

            if (moving_direction.y < 0 && !isFalling) {                
                player_3Dmodel.animation.CrossFade("freeFall", 10.5f * Time.deltaTime);
                isFalling = true;
            }
        }
        else {
            if (!isFalling)
                if (moving_direction.y < -player_weight)
                    moving_direction.y = moving_direction.y * 0.9f;
                else
                    moving_direction.y = -player_weight;
        }
    }

    public virtual void OnControllerColliderHit(ControllerColliderHit hit) {
        Rigidbody body = hit.rigidbody;
        bool pushDown = hit.normal.y > 0;

        if ((pushDown) && isFalling) {
            player_3Dmodel.animation.Play("jumpLand", PlayMode.StopAll);
            player_3Dmodel.animation.Blend("jumpLand", 0f, 0.25f);
            isFalling = false;
        }
    }

} //class PlayerControl_MainMenu

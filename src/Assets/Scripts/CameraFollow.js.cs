/*
 * Makes the camera trail a target with smoothed horizontal and vertical offsets, clamped to a box.
 * The offsets depend on the moving and looking directions reported by the bot's PlayerControl. On
 * Level_01 it first plays an intro, flying to an overview pose and back. FreeCamera ends the intro
 * and releases the player through Common. Following waits for FreeCamera because Update reads
 * botScript, which only FreeCamera or Set_target assign. Shake adds a random offset that decays
 * every frame.
 */
using Holoville.HOTween;
using System;
using UnityEngine;
using System.Collections;
[System.Serializable]
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float xOffset;
    public float yOffset = 0.75f;
    public float zOffset = -15;
    public float max_xOffset = 2;
    public float max_xOffsetWhileLooking = 4;
    public float max_yOffset = 4;
    public float fallingOvershoot = 4;
    public float minX;
    public float minY;
    public float maxX;
    public float maxY;
    public float followSpeedXmovement = 0.25f;
    public float followSpeedYmovement = 0.25f;
    public float followSpeedXlooking = 1.5f;

    private float initial_max_xOffset;
    private float initial_yOffset;
    private float incrementY;
    private GameObject Global;
    private Common commonScript;
    private PlayerControl botScript;
    private Vector3 botMovingDirection;
    private Vector3 botLookingDirection;
    private bool isPlayingIntro;
    private bool isShaking;
    private float shakeIntensityX;
    private float shakeIntensityY;

    public virtual void Awake()
    {
        // Keeps the inspector values so Update can return to them after looking or falling have
        // changed them.
        initial_max_xOffset = max_xOffset;
        initial_yOffset = yOffset;
        Global = GameObject.Find("Global");
        commonScript = (Common)Global.GetComponent(typeof(Common));
        Vector3 localPosition = this.transform.localPosition;
        // This z holds only until following starts, because Update then sets z to target z plus
        // zOffset.
        localPosition.z = -15.105f;
        this.transform.localPosition = localPosition;
        isShaking = false;
    }

    public virtual IEnumerator Start()
    {
        if (Application.loadedLevelName == "Level_01")
        {
            isPlayingIntro = true;
            HOTween.To(gameObject.transform, 3, new TweenParms().Prop("localPosition", new Vector3(-6.63f, 7.11f, -17)).Prop("localRotation", new Vector3(-31, -10.2f, -2.93f)).Ease(EaseType.EaseInOutQuint));
            // The wait is counted from the start of the 3 s tween, so the overview pose is held
            // for about 3 s.
            yield return new WaitForSeconds(6);
            // The return pose is taken from the target's position at this moment, not tracked
            // during the tween.
            HOTween.To(gameObject.transform, 3, new TweenParms().Prop("position", new Vector3(this.target.position.x + xOffset, this.target.position.y + yOffset, this.target.position.z + zOffset)).Prop("localRotation", new Vector3(8, 0, 0)).Ease(EaseType.EaseInOutQuint).OnComplete(new TweenDelegate.TweenCallback(FreeCamera)));
        }
        else
        {
            FreeCamera();
        }
    }

    public virtual void FreeCamera()
    {
        isPlayingIntro = false;
        StartCoroutine(commonScript.FreePlayer());
        // With one player the bot comes from Common.activeBot; otherwise it comes from the
        // target's parent.
        if (commonScript.GetNumPlayers() == 1)
            botScript = (PlayerControl)Common.activeBot.GetComponent(typeof(PlayerControl));
        else
            botScript = (PlayerControl)target.parent.gameObject.GetComponent(typeof(PlayerControl));
    }

    public virtual void Update()
    {
        if ((target != null) && (!isPlayingIntro))
        {
            botMovingDirection = botScript.GetMovingDirection();
            botLookingDirection = botScript.GetLookingDirection();
            // These checks run in order every frame, so the looking lerps come after the movement
            // lerps and dominate when both apply. Each step moves a fraction speed*deltaTime of
            // the remaining gap; for example, 0.25*0.02 = 0.005, so xOffset goes from 0 toward 2
            // by 0.01.
            if (botMovingDirection.x == 0)
                xOffset = Mathf.Lerp(xOffset, 0, followSpeedXmovement * Time.deltaTime);
            if (botLookingDirection.x == 0)
            {
                max_xOffset = initial_max_xOffset;
                xOffset = Mathf.Lerp(xOffset, 0, followSpeedXlooking * Time.deltaTime);
            }
            if (botMovingDirection.x > 0)
                xOffset = Mathf.Lerp(xOffset, max_xOffset, followSpeedXmovement * Time.deltaTime);
            if (botMovingDirection.x < 0)
                xOffset = Mathf.Lerp(xOffset, -max_xOffset, followSpeedXmovement * Time.deltaTime);
            if (botLookingDirection.x > 0)
            {
                // The wider limit stays in max_xOffset, so the movement lerps also use 4 until
                // looking.x returns to 0.
                max_xOffset = max_xOffsetWhileLooking;
                xOffset = Mathf.Lerp(xOffset, max_xOffset, followSpeedXlooking * Time.deltaTime);
            }
            if (botLookingDirection.x < 0)
            {
                max_xOffset = max_xOffsetWhileLooking;
                xOffset = Mathf.Lerp(xOffset, -max_xOffset, followSpeedXlooking * Time.deltaTime);
            }
            // Vertical speed above -2 raises the view toward max_yOffset. A speed from -15 to -2
            // returns it to the initial offset, and anything faster than -15 uses
            // fallingOvershoot.
            if (botMovingDirection.y > -2)
                yOffset = Mathf.Lerp(yOffset, max_yOffset, followSpeedYmovement * Time.deltaTime);
            else
                if (botMovingDirection.y > -15)
                    yOffset = Mathf.Lerp(yOffset, initial_yOffset, followSpeedYmovement * Time.deltaTime);
                else
                    yOffset = Mathf.Lerp(yOffset, fallingOvershoot, followSpeedYmovement * Time.deltaTime);
            Vector3 position = transform.position;
            position.x = target.position.x + xOffset;
            transform.position = position;
            // Adding the current vertical gap to the rate makes large gaps close faster. For
            // example, a gap of 3 at rate 0.25 with deltaTime 0.02 gives t = 0.065, and Mathf.Lerp
            // clamps t at 1.
            incrementY = Mathf.Abs((target.position.y + yOffset) - this.transform.position.y);
            position = this.transform.position;
            position.y = Mathf.Lerp(this.transform.position.y, target.position.y + yOffset, (followSpeedYmovement + incrementY) * Time.deltaTime);
            this.transform.position = position;
            position = this.transform.position;
            position.z = target.position.z + zOffset;
            this.transform.position = position;
            position = transform.position;
            // Clamping comes after all offsets, so the bounds win over the follow logic.
            position.x = Mathf.Clamp(transform.position.x, minX, maxX);
            transform.position = position;
            position = transform.position;
            position.y = Mathf.Clamp(transform.position.y, minY, maxY);
            transform.position = position;
        }
        // The shake is added after clamping. The x part lasts one frame because x is rebuilt from
        // the target, while the y part carries into the next frame's lerp.
        if (isShaking)
        {
            Vector3 shakePosition = this.transform.position;
            shakePosition.x = transform.position.x + (UnityEngine.Random.value * shakeIntensityX);
            this.transform.position = shakePosition;
            shakePosition = this.transform.position;
            shakePosition.y = transform.position.y + (UnityEngine.Random.value * shakeIntensityY);
            this.transform.position = shakePosition;
            // Halving takes 10 frames to bring an intensity of 1 below 0.001. A positive forceY is
            // stored negative and so already passes the Y test.
            shakeIntensityX *= .5f;
            shakeIntensityY *= .5f;
            if ((shakeIntensityX < 0.001f) && (shakeIntensityY < 0.001f))
                isShaking = false;
        }
    }

    public virtual Transform Get_target()
    {
        return target;
    }

    public virtual void Set_target(Transform new_target)
    {
        target = new_target;
        // With more than one player, only the target changes and botScript keeps its earlier
        // value.
        if (commonScript.GetNumPlayers() == 1)
            botScript = (PlayerControl)Common.activeBot.GetComponent(typeof(PlayerControl));
    }

    public virtual void reset_xOffset()
    {
        // Moves xOffset only one step toward 0 at rate 5, so it has to be called every frame to
        // finish.
        xOffset = Mathf.Lerp(xOffset, 0, 5 * Time.deltaTime);
    }

    public virtual void Shake(float forceX, float forceY)
    {
        isShaking = true;
        shakeIntensityX = forceX;
        // Random.value is between 0 and 1, so the negated Y force pushes the camera downward.
        shakeIntensityY = -forceY;
    }

    public virtual void Main()
    {
    }
}

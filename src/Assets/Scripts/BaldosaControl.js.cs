/*
 * Drives a floor tile that stays dark until switched on, then reacts once to a collider tagged
 * "Player". On that contact it reports the collider's name to the shared Common script, sinks
 * briefly, plays its particles, and then rises back while fading to dark. Awake must run before
 * Start, because Start darkens the material whose authored color Awake saves as the lit color.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using System;
[System.Serializable]
public class BaldosaControl : MonoBehaviour
{
    private float flipSpeed = 0.2f;
    public ParticleSystem lightParticles;

    private bool hasBeenFlipped;
    private GameObject Global;
    private Common common_script;
    private Color onColor;
    private Color offColor;
    private bool isActive;

    public virtual void Awake()
    {
        Global = GameObject.Find("Global");
        common_script = (Common)Global.GetComponent(typeof(Common));
        // Saves the material's authored color before SwitchOff overwrites it, so SwitchOn can
        // restore it.
        this.onColor = this.renderer.material.color;
        this.offColor = new Color(0.05f, 0.05f, 0.05f, 1);
        isActive = false;
    }

    public virtual void Start()
    {
        SwitchOff();
    }

    public virtual void SwitchOff()
    {
        this.renderer.material.color = this.offColor;
    }

    public virtual void SwitchOn()
    {
        this.renderer.material.color = this.onColor;
        isActive = true;
    }

    public virtual void OnTriggerEnter(Collider hit)
    {
        // Only a lit tile that has not fired yet reacts, and hasBeenFlipped is never cleared, so
        // each tile fires at most once.
        if (((hit.tag == "Player") && (!hasBeenFlipped)) && (isActive))
        {
            hasBeenFlipped = true;
            StartCoroutine(common_script.FlippedTile(hit.gameObject.name));
            // Sinks the tile 0.05 units over flipSpeed (0.2 s), and the completion callback starts
            // TileGoesUp.
            HOTween.To(gameObject.transform, flipSpeed, new TweenParms().Prop("localPosition", new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - 0.05f, this.transform.localPosition.z)).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(TileGoesUp)));
            lightParticles.Play();
        }
    }

    public virtual void TileGoesUp()
    {
        HOTween.To(this.renderer.material, flipSpeed * 3, new TweenParms().Prop("color", this.offColor).Ease(EaseType.EaseOutQuint));
        // Starts from the sunk position, so the tile ends where it began, 0.4 s later, while the
        // 0.6 s fade continues.
        HOTween.To(gameObject.transform, flipSpeed * 2, new TweenParms().Prop("localPosition", new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + 0.05f, this.transform.localPosition.z)).Ease(EaseType.Linear));
    }

    public virtual void Main()
    {
    }
}

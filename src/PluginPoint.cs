/*
 * Charges an exit point from a plugged-in bot and opens the exit once the charge is full. Each
 * call of the Use coroutine adds one step of energy while the bot's PlayerControl reports it is
 * really plugged in, updates the counter text and calls back the bot. Once the charge reaches
 * neededEnergy, the next call runs a one-time sequence that raises the door, grows the light and
 * blinks the counter. StopUsing rearms the short delay that comes before the first step of
 * charging.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

[Serializable]
public class PluginPoint : MonoBehaviour
{
    public float neededEnergy;
    public TextMesh numbers;
    public GameObject exitDoor;
    public GameObject exitLight;
    public ParticleSystem exitParticles;
    
    private float currentEnergy;
    private Transform energyBar;

    private bool isFirstUse;
    private bool isCompleted;

    private float tmpValue;

    private GameObject Global;
    private Common common_script;
    private PlayerControl botScript;
	
	public virtual void Start () {
        Global       = GameObject.Find("Global");
        common_script = (Common) Global.GetComponent(typeof(Common));

        currentEnergy = 0;
        isFirstUse = true;
        isCompleted = false;
        
        numbers.text = "000 / " + neededEnergy;
        
        // The light starts flattened to zero height and hidden, so the completion tween can grow
        // it to full height.
        Vector3 lightScale = exitLight.transform.localScale;
        lightScale.y = 0f;
        exitLight.transform.localScale = lightScale;
        exitLight.SetActive(false);
	}

    public virtual IEnumerator Use(GameObject pluggedBot){
        botScript = (PlayerControl) pluggedBot.GetComponent(typeof(PlayerControl));

        if (botScript.IsReallyPluggedIn())
            if (currentEnergy < neededEnergy) {
                if (isFirstUse) {
                    yield return new WaitForSeconds(0.5f);
                    isFirstUse = false;
                }

                // Each call adds 15 times the frame time, so the charge grows only while Use keeps
                // being started.
                currentEnergy += 15f * Time.deltaTime;

                if (currentEnergy > neededEnergy)
                    currentEnergy = neededEnergy;

                tmpValue = Mathf.Ceil(currentEnergy);

                numbers.text = tmpValue + " / " + neededEnergy;

                // Pads the rounded-up value to three digits: 7.2 rounds to 8 and shows as "008 /
                // 100" when neededEnergy is 100.
                if (tmpValue < 100)
                    numbers.text = "0" + tmpValue + " / " + neededEnergy;

                if (tmpValue < 10)
                    numbers.text = "00" + tmpValue + " / " + neededEnergy;

                botScript.PluggedIn();
            }	
            else
                if (!isCompleted){
                    // The flag keeps the completion sequence from running again on later calls.
                    isCompleted = true;

                    HOTween.To( exitDoor.transform, 1.5f, new TweenParms()
                        .Prop("localPosition", new Vector3(exitDoor.transform.localPosition.x, 2.6f, exitDoor.transform.localPosition.z))
                        .Ease(EaseType.EaseOutQuint));

                    exitLight.SetActive(true);

                    HOTween.To( exitLight.transform, 1.5f, new TweenParms()
                        .Prop("localScale", new Vector3(exitLight.transform.localScale.x, 1f, exitLight.transform.localScale.z))
                        .Ease(EaseType.EaseOutQuint));

                    if (!exitLight.audio.isPlaying)
                        exitLight.audio.Play();

                    if (!exitParticles.isPlaying)
                        exitParticles.Play();

                    InvokeRepeating("BlinkText", 0f, 0.5f);
                }
    }

    public virtual void StopUsing() {
        isFirstUse = true;        
    }

    public virtual void BlinkText(){
        if (numbers.gameObject.activeSelf)
            numbers.gameObject.SetActive(false);
        else
            numbers.gameObject.SetActive(true);
    }

} //class PluginPoint

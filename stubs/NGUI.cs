// Stand-in for NGUI (Tasharen's UI asset-store package): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public bool useKeyboard, useController;

    static GameObject mSel, mPressed;
    static int mFrame;

    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel != value)
            {
                if (mSel != null) Notify(mSel, "OnSelect", false);
                mSel = value;
                if (mSel != null) Notify(mSel, "OnSelect", true);
            }
        }
    }

    // With useController, the pad's submit button (joystick button 0) presses the selected object, and its release
    // sends OnClick to it if it is still the selected one. Once a frame, whichever UICamera runs, and before the
    // scripts' Update: the press goes to the object that was selected when the button went down.
    void FixedUpdate()
    {
        if (!useController || mFrame == Time.frameCount) return;
        mFrame = Time.frameCount;
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
            mPressed = mSel;
        if (Input.GetKeyUp(KeyCode.JoystickButton0))
        {
            if (mPressed == mSel) Notify(mPressed, "OnClick", null);
            mPressed = null;
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIButtonKeys : MonoBehaviour
{
    public bool startsSelected;
    public UIButtonKeys selectOnClick;
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;

    void Start()
    {
        if (startsSelected)
            if (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject))
                UICamera.selectedObject = gameObject;
    }

    void OnKey(KeyCode key)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            switch (key)
            {
                case KeyCode.LeftArrow: Select(selectOnLeft); break;
                case KeyCode.RightArrow: Select(selectOnRight); break;
                case KeyCode.UpArrow: Select(selectOnUp); break;
                case KeyCode.DownArrow: Select(selectOnDown); break;
            }
        }
    }

    void OnClick()
    {
        if (enabled && selectOnClick != null)
            UICamera.selectedObject = selectOnClick.gameObject;
    }

    static void Select(UIButtonKeys next)
    {
        if (next != null && NGUITools.GetActive(next.gameObject))
            UICamera.selectedObject = next.gameObject;
    }
}

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public int numberOfSteps;

    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            mValue = v;
        }
    }

    // A drag (the host's) or a key: the new value, sent to eventReceiver's functionName when it changed.
    public void Drag(float value)
    {
        float before = sliderValue;
        sliderValue = value;
        if (sliderValue != before && eventReceiver != null)
            eventReceiver.SendMessage(functionName, sliderValue, SendMessageOptions.DontRequireReceiver);
    }

    void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
        if (key == KeyCode.LeftArrow) Drag(sliderValue - step);
        else if (key == KeyCode.RightArrow) Drag(sliderValue + step);
    }
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIInput : MonoBehaviour
{
    public string text = "";
    public string defaultText = "";
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string selection;
}

// A click checks it (in a radio group, unchecking the others under radioButtonRoot) and tells eventReceiver.
public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
    public Transform radioButtonRoot;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    void OnClick()
    {
        if (radioButtonRoot != null)
            foreach (Transform t in radioButtonRoot)
                if (t.GetComponent<UICheckbox>() != null)
                    t.GetComponent<UICheckbox>().isChecked = false;
        isChecked = radioButtonRoot != null || !isChecked;
        if (eventReceiver != null)
            eventReceiver.SendMessage(functionName, isChecked, SendMessageOptions.DontRequireReceiver);
    }
}

// The scenes' button wiring: a click sends functionName to target.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UISprite : MonoBehaviour
{
    public Color color = Color.white;
}

public static class NGUITools
{
    public static bool GetActive(GameObject go) => go && go.activeInHierarchy;
}

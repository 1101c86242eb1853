// The host's command loop: typed gamepad commands in, and after each one what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using InControl;
using UnityEngine;

/// <summary>
/// Holds the selected pad index and the last snapshot of watched values. Start and Run both end
/// with Changes, so each call's text holds only what differs from the state the previous call left.
/// </summary>
public static class Host
{
    /// <summary>
    /// Zero-based index into InputManager.Devices of the pad that Button and the stick command act
    /// on. The pad command sets it from a one-based number, and Start resets it to 0.
    /// </summary>
    private static int pad;
    /// <summary>
    /// The key-to-value snapshot from the last Changes call. It is replaced wholesale each time, so
    /// the next call compares against it.
    /// </summary>
    private static Dictionary<string, string> seen = new Dictionary<string, string>();
    /// <summary>
    /// How many entries of the log lines, sent events and opened URLs lists have already been
    /// printed. Changes prints only the entries past these counts.
    /// </summary>
    private static int logsSeen, eventsSeen, urlsSeen;

    // A fresh start at a scene, with the pads connected (a number, then their name).
    public static string Start(string scene, string pads = "1")
    {
        Engine.Reset();
        Scenes.Register();
        pad = 0;
        // Clearing the device list and resetting pad makes the first pad the target again after an
        // earlier session.
        InputManager.Devices.Clear();
        // Going through Run names the pads the same way the typed pads command does. Run ends with
        // Changes, whose text is dropped here, so it only sets the baseline that the scene load is
        // compared against.
        Run("pads " + pads);
        Engine.Load(scene);
        Engine.Run(0.2f);
        return Changes();
    }

    private static InputDevice Device
    {
        get
        {
            // Setup runs on every read, before the list is indexed. A pad number past the end of
            // the list yields InputDevice.Null instead of an exception.
            InputManager.Setup();
            return pad < InputManager.Devices.Count ? InputManager.Devices[pad] : InputDevice.Null;
        }
    }

    private static InputControl Button(string name)
    {
        // o, a, u and y map to Action1 to Action4, then come the four d-pad directions. Any other
        // name, including a mistyped one, falls to DPadRight.
        switch (name)
        {
            case "o": return Device.Action1;
            case "a": return Device.Action2;
            case "u": return Device.Action3;
            case "y": return Device.Action4;
            case "up": return Device.DPadUp;
            case "down": return Device.DPadDown;
            case "left": return Device.DPadLeft;
            default: return Device.DPadRight;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any system locale; text that is not a
    /// number throws.
    /// </summary>
    private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one command and returns what changed.
    public static string Run(string line)
    {
        // RemoveEmptyEntries collapses runs of spaces, so words joined back later are separated by
        // exactly one space. A blank line returns empty text without running a frame or reporting
        // changes.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        var output = new StringBuilder();
        switch (w[0])
        {
            // A tap: the button is down for exactly one Engine.Step and then up, followed by 0.2
            // seconds of frames before the changes are read.
            case "up": case "down": case "left": case "right": case "o": case "a": case "u": case "y":
                InputControl control = Button(w[0]);
                control.SetState(true);
                // o also presses JoystickButton0 for the same frame, so code reading the raw key
                // sees the tap as well as code reading the device action.
                if (w[0] == "o")
                    Input.PressKey(KeyCode.JoystickButton0);
                Engine.Step();
                control.SetState(false);
                if (w[0] == "o")
                    Input.ReleaseKey(KeyCode.JoystickButton0);
                Engine.Run(0.2f);
                break;
            case "hold":
            case "release":
                // Unlike a tap, this state persists across later commands until the opposite word
                // is given for the same button.
                Button(w[1]).SetState(w[0] == "hold");
                Engine.Run(0.2f);
                break;
            case "stick":
                // The stick stays at this vector until another stick command; for example, "stick
                // -1 0" holds it full left.
                Device.LeftStickVector = new Vector2(Number(w[1]), Number(w[2]));
                Engine.Run(0.2f);
                break;
            case "esc":
                Input.ReleaseKey(KeyCode.Escape);
                Engine.Run(0.2f);
                break;
            case "click":
                // Find returns only active objects, so inactive ones are reported as not found;
                // the frames still run either way.
                if (GameObject.Find(w[1]))
                    GameObject.Find(w[1]).SendMessage("OnClick");
                else
                    output.AppendLine(w[1] + ": not found (or not active)");
                Engine.Run(0.2f);
                break;
            case "choose":
            {
                GameObject target = GameObject.Find(w[1]);
                // The item is everything after the object name, so multi-word items can be chosen.
                // It must match a list entry exactly, otherwise nothing is selected and a message
                // is added.
                string item = string.Join(" ", w.Skip(2));
                if (target && target.GetComponent<UIPopupList>() && target.GetComponent<UIPopupList>().items.Contains(item))
                    target.GetComponent<UIPopupList>().selection = item;
                else
                    output.AppendLine(w[1] + ": no item '" + item + "' (or not active)");
                Engine.Run(0.2f);
                break;
            }
            case "drag":
            {
                GameObject target = GameObject.Find(w[1]);
                // With a number, a UISlider is dragged to that value and any other object has only
                // its local x moved. With no number, the object gets Recenter.
                if (!target)
                    output.AppendLine(w[1] + ": not found (or not active)");
                else if (w.Length > 2 && target.GetComponent<UISlider>())
                    target.GetComponent<UISlider>().Drag(Number(w[2]));
                else if (w.Length > 2)
                {
                    Vector3 position = target.transform.localPosition;
                    position.x = Number(w[2]);
                    target.transform.localPosition = position;
                }
                else
                    target.SendMessage("Recenter");
                Engine.Run(0.2f);
                break;
            }
            case "type":
            {
                GameObject target = GameObject.Find(w[1]);
                if (target && target.GetComponent<UIInput>())
                {
                    // The field is selected first, and the typed words are appended to its current
                    // text. OnSubmit is sent even when no words were given, which submits the
                    // existing text.
                    UICamera.selectedObject = target;
                    if (w.Length > 2)
                    {
                        target.GetComponent<UIInput>().text += string.Join(" ", w.Skip(2));
                        target.SendMessage("OnInput");
                    }
                    target.SendMessage("OnSubmit");
                }
                else
                    output.AppendLine(w[1] + ": no input field (or not active)");
                Engine.Run(0.2f);
                break;
            }
            case "touch":
                // A one-finger tap at screen position x y: Began for one step, then Ended at the
                // same position, then 0.2 seconds.
                Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(Number(w[1]), Number(w[2])) } };
                Engine.Step();
                Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(Number(w[1]), Number(w[2])) } };
                Engine.Run(0.2f);
                break;
            case "pads":
                // The names are the given word (default "Pad") followed by 1 to n, so "pads 2"
                // gives "Pad 1" and "Pad 2". Only the first word after the count is used, and no
                // frames run.
                Input.SetJoystickNames(Enumerable.Range(1, int.Parse(w[1])).Select(i => (w.Length > 2 ? w[2] : "Pad") + " " + i).ToArray());
                break;
            case "device":
                output.Append(SetDevice(w[1]));
                break;
            case "pad":
                // Typed numbers are one-based, so "pad 2" selects device index 1.
                pad = int.Parse(w[1]) - 1;
                break;
            case "wait":
                Engine.Run(Number(w[1]));
                break;
            case "show":
                output.AppendLine(Show(w[1]));
                break;
            case "load":
                Engine.Load(w[1]);
                Engine.Run(0.2f);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                output.AppendLine("unknown command: " + w[0]);
                break;
        }
        // Every command ends with the changes it caused, including unknown commands and those that
        // added an error message.
        output.Append(Changes());
        return output.ToString();
    }

    // What the stand-ins report on this device: Android (a plain phone), OUYA, FireTV or GameStick; the consoles are televisions.
    private static string SetDevice(string name)
    {
        // Each known name maps to the device model string reported for it. Any other name returns
        // a message and leaves every setting as it was.
        var models = new Dictionary<string, string> { { "Android", "Stand-in phone" }, { "OUYA", "OUYA Console" }, { "FireTV", "AFTB" }, { "GameStick", "GameStick" } };
        if (!models.ContainsKey(name))
            return "unknown device: " + name + "\n";
        SystemInfo.deviceModel = models[name];
        // Every setting is rewritten on each call, so switching device clears the previous
        // device's products and features.
        OuyaSDK.runningOnOuya = name == "OUYA";
        OuyaSDK.storeProducts.Clear();
        // Only the entry that also sets runningOnOuya gets a store product.
        if (name == "OUYA")
            OuyaSDK.storeProducts.Add(new OuyaSDK.Product("TwinRobots_Unlock", 199));
        AndroidJavaObject.manufacturer = name == "FireTV" ? "Amazon" : "";
        AndroidJavaObject.systemFeatures.Clear();
        // Every entry except Android reports the television feature.
        if (name != "Android")
            AndroidJavaObject.systemFeatures.Add("android.hardware.type.television");
        return "";
    }

    private static string Show(string name)
    {
        // Component fragments are added only for the components the object has, in a fixed order,
        // after position, rotation, active state and scale.
        GameObject go = GameObject.Find(name);
        if (!go)
            return name + ": not found (or not active)";
        string text = go.GetComponent<TextMesh>() ? " text '" + go.GetComponent<TextMesh>().text + "'" : "";
        text += go.GetComponent<UIPopupList>() ? " selection '" + go.GetComponent<UIPopupList>().selection + "'" : "";
        text += go.GetComponent<UICheckbox>() ? " checked " + go.GetComponent<UICheckbox>().isChecked : "";
        text += go.renderer ? " visible " + go.renderer.isVisible : "";
        text += go.GetComponent<UIInput>() ? " text '" + go.GetComponent<UIInput>().text + "'" : "";
        text += go.camera ? " rect " + go.camera.rect : "";
        text += go.GetComponent<UISlider>() ? " value " + go.GetComponent<UISlider>().sliderValue.ToString("0.00", CultureInfo.InvariantCulture) : "";
        // Energy is rounded to a whole number, so 99.6 prints as 100.
        string energy = go.GetComponent<PlayerControl>() ? " energy " + Energy(go).ToString("0", CultureInfo.InvariantCulture) : "";
        return name + ": position " + go.transform.position + " rotation " + go.transform.eulerAngles + " active " + go.activeSelf
            + " scale " + go.transform.localScale + text + energy;
    }

    public static float Energy(GameObject bot)
    {
        // Reads the non-public instance field botEnergy through reflection. The object must carry
        // a PlayerControl, which Show checks before calling.
        return (float)typeof(PlayerControl).GetField("botEnergy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bot.GetComponent<PlayerControl>());
    }

    // What changed since the last call: the scene, the selection, every TextMesh and UILabel text, logs, events, addresses.
    public static string Changes()
    {
        // Keys are prefixed by kind and object name. Objects that share a name share a key, and
        // the one enumerated last sets the value.
        var now = new Dictionary<string, string>();
        now["scene"] = Application.loadedLevelName;
        now["screen"] = Screen.width + " x " + Screen.height + (Screen.fullScreen ? " full screen" : " windowed");
        now["selected"] = UICamera.selectedObject ? UICamera.selectedObject.name : "none";
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
            now["text " + t.name] = "'" + t.text + "'";
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
            now["label " + l.name] = "'" + l.text + "'";
        var output = new StringBuilder();
        foreach (var pair in now)
            if (!seen.ContainsKey(pair.Key) || seen[pair.Key] != pair.Value)
                output.AppendLine(pair.Key + ": " + pair.Value);
        seen = now;
        foreach (string log in Debug.lines.Skip(logsSeen))
            output.AppendLine("log: " + log);
        foreach (string e in GA.API.Sent.events.Skip(eventsSeen))
            output.AppendLine("event: " + e);
        foreach (string url in Application.openedURLs.Skip(urlsSeen))
            output.AppendLine("opened: " + url);
        // The counters move to the list ends only after printing, so each entry is printed once.
        logsSeen = Debug.lines.Count;
        eventsSeen = GA.API.Sent.events.Count;
        urlsSeen = Application.openedURLs.Count;
        return output.ToString();
    }
}

// Stand-in for InControl (Gallant Games' input package): one InputDevice per connected pad, whose controls the host sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        bool state;
        bool previous;

        public bool IsPressed { get { return state; } }
        public bool WasPressed { get; private set; }

        public void SetState(bool pressed) { state = pressed; }

        // Called by InputManager.Update; returns true when the control went down since the previous Update.
        internal bool Update()
        {
            WasPressed = state && !previous;
            previous = state;
            return WasPressed;
        }

        public static implicit operator bool(InputControl control)
        {
            return control != null && control.state;
        }
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        public string Name;
        public readonly InputControl Action1 = new InputControl();
        public readonly InputControl Action2 = new InputControl();
        public readonly InputControl Action3 = new InputControl();
        public readonly InputControl Action4 = new InputControl();
        public readonly InputControl DPadUp = new InputControl();
        public readonly InputControl DPadDown = new InputControl();
        public readonly InputControl DPadLeft = new InputControl();
        public readonly InputControl DPadRight = new InputControl();
        public Vector2 LeftStickVector = new Vector2(0f, 0f);

        readonly InputControl[] controls;
        float lastStickX, lastStickY;

        public InputDevice(string name)
        {
            Name = name;
            controls = new[] { Action1, Action2, Action3, Action4, DPadUp, DPadDown, DPadLeft, DPadRight };
        }

        public Vector2 Direction
        {
            get
            {
                if (!DPadUp.IsPressed && !DPadDown.IsPressed && !DPadLeft.IsPressed && !DPadRight.IsPressed)
                    return LeftStickVector;
                float x = (DPadRight.IsPressed ? 1f : 0f) - (DPadLeft.IsPressed ? 1f : 0f);
                float y = (DPadUp.IsPressed ? 1f : 0f) - (DPadDown.IsPressed ? 1f : 0f);
                float length = (float)Math.Sqrt(x * x + y * y);
                if (length > 0f) { x /= length; y /= length; }
                return new Vector2(x, y);
            }
        }

        // Updates every control; returns true when a control went down or the stick moved.
        internal bool Update()
        {
            bool used = false;
            foreach (InputControl control in controls)
                used |= control.Update();
            if (LeftStickVector.x != lastStickX || LeftStickVector.y != lastStickY)
            {
                used = true;
                lastStickX = LeftStickVector.x;
                lastStickY = LeftStickVector.y;
            }
            return used;
        }
    }

    public static class InputManager
    {
        static InputDevice active;

        public static List<InputDevice> Devices { get; } = new List<InputDevice>();

        public static InputDevice ActiveDevice
        {
            get
            {
                if (active != null && Devices.Contains(active)) return active;
                return Devices.Count > 0 ? Devices[0] : InputDevice.Null;
            }
        }

        public static void Setup()
        {
            MatchPads();
        }

        public static void Update()
        {
            MatchPads();
            foreach (InputDevice device in Devices)
                if (device.Update()) active = device;
        }

        // One device per connected pad: keeps the existing ones, adds or removes at the end.
        static void MatchPads()
        {
            string[] names = Input.GetJoystickNames() ?? new string[0];
            while (Devices.Count > names.Length) Devices.RemoveAt(Devices.Count - 1);
            for (int i = 0; i < names.Length; i++)
            {
                if (i < Devices.Count) Devices[i].Name = names[i] ?? "";
                else Devices.Add(new InputDevice(names[i] ?? ""));
            }
        }
    }
}

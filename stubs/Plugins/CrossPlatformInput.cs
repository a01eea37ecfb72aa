// Stand-in for Standard Assets CrossPlatformInput: the virtual axes and buttons that the touch controls
// (and the example and tests) set and the game reads, and the Joystick's range.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private class Button
        {
            public bool pressed;
            public int downSet = -2, upSet = -2;
            public int downFrame = -1, upFrame = -1;
        }

        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();

        public static float GetAxis(string name)
        {
            return _axes.TryGetValue(name, out var v) ? v : 0f;
        }

        public static void SetAxis(string name, float value)
        {
            _axes[name] = value;
        }

        public static bool GetButton(string name)
        {
            return _buttons.TryGetValue(name, out var b) && b.pressed;
        }

        public static bool GetButtonDown(string name)
        {
            return _buttons.TryGetValue(name, out var b) && InFrame(b.downSet, ref b.downFrame);
        }

        public static void SetButtonDown(string name)
        {
            var b = Get(name);
            if (b.pressed) return;
            b.pressed = true;
            b.downSet = Time.frameCount;
            b.downFrame = -1;
        }

        public static void SetButtonUp(string name)
        {
            var b = Get(name);
            if (!b.pressed) return;
            b.pressed = false;
            b.upSet = Time.frameCount;
            b.upFrame = -1;
        }

        private static Button Get(string name)
        {
            if (!_buttons.TryGetValue(name, out var b)) _buttons[name] = b = new Button();
            return b;
        }

        // True through one frame only: the frame of the press, or the next one when the press came
        // after that frame's readers (or between frames); the first frame that reads it keeps it.
        private static bool InFrame(int set, ref int frame)
        {
            int now = Time.frameCount;
            if (frame < 0 && (now == set || now == set + 1)) frame = now;
            return frame == now;
        }
    }

    public class Joystick : MonoBehaviour
    {
        public int MovementRange = 100;
    }
}

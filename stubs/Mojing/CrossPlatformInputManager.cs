// Stand-in for the Mojing headset SDK's button input. The example and tests press and release the
// buttons (OK, UP, DOWN, LEFT, RIGHT) between frames.
using System.Collections.Generic;
using UnityEngine;

namespace MojingSample.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static HashSet<string> held = new HashSet<string>();
        static Dictionary<string, int> released = new Dictionary<string, int>();

        public static bool GetButton(string name) { return held.Contains(name); }

        // True during the frame after the release.
        public static bool GetButtonUp(string name)
        {
            int frame;
            return released.TryGetValue(name, out frame) && Time.frameCount == frame + 1;
        }

        public static void SetButtonDown(string name) { held.Add(name); }

        public static void SetButtonUp(string name)
        {
            held.Remove(name);
            released[name] = Time.frameCount;
        }

        public static void Reset()
        {
            held.Clear();
            released.Clear();
        }
    }
}

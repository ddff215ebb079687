// Stand-in for Unity Standard Assets' CrossPlatformInputManager: the host sets axes and presses
// buttons; a press counts in the frame it was made in only.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> _axes = new Dictionary<string, float>();
        static Dictionary<string, float> _pressTimes = new Dictionary<string, float>();

        public static float GetAxis(string name) => _axes.TryGetValue(name, out float value) ? value : 0;
        public static void SetAxis(string name, float value) => _axes[name] = value;
        public static bool GetButtonDown(string name) => _pressTimes.TryGetValue(name, out float time) && time == Time.time;
        public static void SetButtonDown(string name) => _pressTimes[name] = Time.time;
    }
}

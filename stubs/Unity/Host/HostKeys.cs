// Host API, key part: a device key (the Android back button is Escape) goes down for the next frame.
using UnityEngine;

namespace EngineHost
{
    public static partial class Host
    {
        public static void PressKey(KeyCode key)
        {
            Input.s_keyDownFrames[key] = Time.s_frameCount + 1;
        }
    }
}

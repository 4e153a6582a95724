// Stand-in for Unity's keyboard input: only the Escape key, which is the Android back button.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static partial class Input
    {
        internal static readonly Dictionary<KeyCode, int> s_keyDownFrames = new Dictionary<KeyCode, int>();
        private static readonly bool s_clearsOnReset = ClearOnReset();

        private static bool ClearOnReset()
        {
            EngineHost.Host.Resetting += () => s_keyDownFrames.Clear();
            return true;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return s_keyDownFrames.TryGetValue(key, out frame) && frame == Time.s_frameCount;
        }
    }
}

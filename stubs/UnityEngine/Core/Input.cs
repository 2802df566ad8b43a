// Stand-in for UnityEngine.Input, KeyCode and TouchPhase: the pointer and keys are fed by the
// host (SetMouse, PressKey) and seen by the scripts from the next frame on. No touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Menu = 319
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public static class Input
    {
        private static bool held;
        private static bool up;
        private static bool pendingUp;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        // Host: moves the pointer (screen pixels) and sets the left button; a release shows as
        // GetMouseButtonUp during the next frame.
        public static void SetMouse(Vector3 screenPos, bool isHeld)
        {
            mousePosition = screenPos;
            if (!isHeld && held)
            {
                pendingUp = true;
            }
            held = isHeld;
        }

        // Host: the key is down during the next frame only.
        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            up = pendingUp;
            pendingUp = false;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            held = up = pendingUp = false;
            keys.Clear();
            pendingKeys.Clear();
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}

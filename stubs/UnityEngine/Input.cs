// Part of the stand-in for the Unity engine: input as a device that the host feeds. The host (the
// program's start or a test) presses a mouse button (a touch, as Unity's touch-to-mouse emulation
// gives it) or a key for a number of frames from the next frame on; the scripts read it as in Unity:
// held, pressed this frame, released this frame. A held touch may move across the screen (a swipe).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class Press
        {
            public int framesLeft;
            public bool held;
            public bool wasHeld;
        }

        private static readonly Dictionary<object, Press> presses = new Dictionary<object, Press>();
        private static Vector3 moveFrom;
        private static Vector3 moveTo;
        private static int moveFrames;
        private static int movedFrames;

        public static Vector3 mousePosition { get; private set; }

        #region Host

        /// <summary>Host: holds the mouse button down at this screen point for this many frames, from the next frame on.</summary>
        public static void PressMouseButton(int button, Vector3 position, int frames)
        {
            mousePosition = position;
            Get(button).framesLeft = frames;
        }

        /// <summary>
        /// Host: holds the mouse button down for this many frames from the next frame on, moving it in a straight line
        /// from one screen point (its first held frame) to the other (its last).
        /// </summary>
        public static void MoveMouseButton(int button, Vector3 from, Vector3 to, int frames)
        {
            PressMouseButton(button, from, frames);
            moveFrom = from;
            moveTo = to;
            moveFrames = frames;
            movedFrames = 0;
        }

        /// <summary>Host: holds the key down for this many frames, from the next frame on.</summary>
        public static void PressKey(KeyCode key, int frames)
        {
            Get(key).framesLeft = frames;
        }

        private static Press Get(object control)
        {
            if (!presses.TryGetValue(control, out Press press))
            {
                presses[control] = press = new Press();
            }
            return press;
        }

        /// <summary>At the start of each frame: what is held this frame.</summary>
        internal static void NextFrame()
        {
            if (movedFrames < moveFrames)
            {
                mousePosition = Vector3.Lerp(moveFrom, moveTo, moveFrames == 1 ? 1f : (float)movedFrames / (moveFrames - 1));
                movedFrames++;
            }
            foreach (Press press in presses.Values)
            {
                press.wasHeld = press.held;
                press.held = press.framesLeft > 0;
                if (press.held)
                {
                    press.framesLeft--;
                }
            }
        }

        internal static void Reset()
        {
            presses.Clear();
            mousePosition = Vector3.zero;
            moveFrames = movedFrames = 0;
        }

        #endregion

        public static bool GetMouseButton(int button)
        {
            return presses.TryGetValue(button, out Press press) && press.held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return presses.TryGetValue(button, out Press press) && press.held && !press.wasHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return presses.TryGetValue(button, out Press press) && !press.held && press.wasHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return presses.TryGetValue(key, out Press press) && press.held && !press.wasHeld;
        }
    }
}

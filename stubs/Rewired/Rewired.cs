// Stand-in for Rewired, the commercial input system: virtual pads whose buttons and axes are set by the host program between frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public Player GetPlayer(int id)
            {
                lock (byId)
                {
                    Player player;
                    if (!byId.TryGetValue(id, out player))
                    {
                        player = new Player();
                        byId[id] = player;
                    }
                    return player;
                }
            }
        }
    }

    public class Player
    {
        // Frames are Time.frameCount values; a button is held for frames in [downFrame, upFrame),
        // and the press before it (kept for a press/release/press burst between two frames) in [previousDownFrame, previousUpFrame).
        private sealed class Button
        {
            public bool hostHeld;
            public int downFrame = int.MinValue, upFrame = int.MinValue;
            public int previousDownFrame = int.MinValue, previousUpFrame = int.MinValue;
            public float pressTime;
        }

        private readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        private readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal Player() { }

        private Button Find(string action)
        {
            Button b;
            return action != null && buttons.TryGetValue(action, out b) ? b : null;
        }

        public bool GetButton(string action)
        {
            Button b = Find(action);
            int f = Time.frameCount;
            return b != null && ((b.downFrame <= f && f < b.upFrame) || (b.previousDownFrame <= f && f < b.previousUpFrame));
        }

        public bool GetButtonDown(string action)
        {
            Button b = Find(action);
            int f = Time.frameCount;
            return b != null && (b.downFrame == f || b.previousDownFrame == f);
        }

        public bool GetButtonUp(string action)
        {
            Button b = Find(action);
            int f = Time.frameCount;
            return b != null && (b.upFrame == f || b.previousUpFrame == f);
        }

        public float GetButtonTimePressed(string action)
        {
            if (!GetButton(action)) return 0f;
            return Math.Max(0f, Time.time - Find(action).pressTime);
        }

        public float GetAxis(string axis)
        {
            float v;
            return axis != null && axes.TryGetValue(axis, out v) ? v : 0f;
        }

        // Host side: called between frames, so changes show from the next frame on.
        public void Press(string action)
        {
            if (action == null) return;
            Button b;
            if (!buttons.TryGetValue(action, out b))
            {
                b = new Button();
                buttons[action] = b;
            }
            if (b.hostHeld) return;
            b.hostHeld = true;
            b.previousDownFrame = b.downFrame;
            b.previousUpFrame = b.upFrame;
            // A release still pending keeps its own frame; the new press comes the frame after it.
            b.downFrame = Math.Max(Time.frameCount + 1, b.previousUpFrame == int.MinValue ? int.MinValue : b.previousUpFrame + 1);
            b.upFrame = int.MaxValue;
            b.pressTime = Time.time;
        }

        public void Release(string action)
        {
            Button b = Find(action);
            if (b == null || !b.hostHeld) return;
            b.hostHeld = false;
            b.upFrame = Math.Max(Time.frameCount + 1, b.downFrame + 1);
        }

        public void SetAxis(string axis, float value)
        {
            if (axis == null) return;
            axes[axis] = value;
        }
    }
}

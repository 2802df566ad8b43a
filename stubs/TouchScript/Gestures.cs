// Stand-in for TouchScript (old layout): pan and flick gestures recognised from the pointer that
// UnityEngine.Input reports (mouse button 0), raising StateChanged as TouchScript does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Events
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(Gestures.Gesture.GestureState state)
        {
            State = state;
        }

        public Gestures.Gesture.GestureState State { get; private set; }
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        /// <summary>
        /// Unlike TouchScript's enum, there is no Failed, Cancelled or Recognized state, so
        /// handlers never see one.
        /// </summary>
        public enum GestureState
        {
            Possible,
            Began,
            Changed,
            Ended
        }

        public event EventHandler<Events.GestureStateChangeEventArgs> StateChanged;

        private bool wasHeld;

        protected void SetState(GestureState state)
        {
            if (StateChanged != null)
            {
                StateChanged(this, new Events.GestureStateChangeEventArgs(state));
            }
        }

        protected virtual void Update()
        {
            // Only mouse button 0 is read, so real touches and further pointers go unseen, unlike
            // TouchScript, which tracks every touch point.
            bool held = Input.GetMouseButton(0);
            Vector2 position = Input.mousePosition;
            if (held && !wasHeld)
            {
                Pressed(position);
            }
            else if (held)
            {
                Moved(position);
            }
            else if (wasHeld)
            {
                Released(position);
            }
            wasHeld = held;
        }

        protected abstract void Pressed(Vector2 position);
        protected abstract void Moved(Vector2 position);
        protected abstract void Released(Vector2 position);
    }

    public class PanGesture : Gesture
    {
        // Screen pixels the pointer must travel before the pan begins.
        private const float Threshold = 10f;
        private Vector2 start;
        private Vector2 last;
        private bool panning;

        public Vector3 LocalDeltaPosition { get; private set; }

        protected override void Pressed(Vector2 position)
        {
            start = last = position;
            panning = false;
        }

        protected override void Moved(Vector2 position)
        {
            if (!panning)
            {
                if ((position - start).magnitude < Threshold)
                {
                    return;
                }
                panning = true;
                LocalDeltaPosition = Vector3.zero;
                SetState(GestureState.Began);
            }
            if (position == last)
            {
                return;
            }
            LocalDeltaPosition = WorldDelta(last, position);
            last = position;
            SetState(GestureState.Changed);
        }

        protected override void Released(Vector2 position)
        {
            if (panning)
            {
                Moved(position);
                panning = false;
                LocalDeltaPosition = Vector3.zero;
                SetState(GestureState.Ended);
            }
        }

        private static Vector3 WorldDelta(Vector2 from, Vector2 to)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return to - from;
            }
            return camera.ScreenToWorldPoint(to) - camera.ScreenToWorldPoint(from);
        }
    }

    public class FlickGesture : Gesture
    {
        // A flick is the movement over the last half second before release, at least MinDistance pixels.
        private const float FlickTime = 0.5f;
        private const float MinDistance = 40f;
        private readonly List<KeyValuePair<float, Vector2>> samples = new List<KeyValuePair<float, Vector2>>();

        public Vector2 ScreenFlickVector { get; private set; }
        public float ScreenFlickTime { get; private set; }

        protected override void Pressed(Vector2 position)
        {
            samples.Clear();
            samples.Add(new KeyValuePair<float, Vector2>(Time.time, position));
        }

        protected override void Moved(Vector2 position)
        {
            samples.Add(new KeyValuePair<float, Vector2>(Time.time, position));
            samples.RemoveAll(s => Time.time - s.Key > FlickTime);
        }

        protected override void Released(Vector2 position)
        {
            Moved(position);
            KeyValuePair<float, Vector2> first = samples[0];
            Vector2 vector = position - first.Value;
            if (vector.magnitude < MinDistance)
            {
                return;
            }
            ScreenFlickVector = vector;
            // Never zero, since callers divide by it.
            ScreenFlickTime = Mathf.Max(Mathf.Max(Time.time - first.Key, Time.deltaTime), 0.001f);
            SetState(GestureState.Ended);
        }
    }
}

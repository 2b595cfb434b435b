// Stand-in for Lean Touch (old API): the finger events the game hooks; the host's swipe raises them.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;
        public bool StartedOverGui;

        public Vector2 SwipeDelta
        {
            get { return ScreenPosition - StartScreenPosition; }
        }

        public Vector2 DeltaScreenPosition
        {
            get { return ScreenPosition - LastScreenPosition; }
        }

        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }
    }

    public static class LeanTouch
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerSwipe;

        // True while the pointer is over a UI object.
        public static bool GuiInUse
        {
            get { return EventSystem.current.IsPointerOverGameObject(); }
        }

        // A finger goes down at the pointer, moves by swipeDelta at once and lifts: down, swipe, up.
        public static void RaiseSwipe(Vector2 swipeDelta)
        {
            Vector2 start = Input.mousePosition;
            LeanFinger finger = new LeanFinger();
            finger.StartScreenPosition = start;
            finger.LastScreenPosition = start;
            finger.ScreenPosition = start;
            finger.StartedOverGui = GuiInUse;
            OnFingerDown?.Invoke(finger);
            finger.ScreenPosition = start + swipeDelta;
            OnFingerSwipe?.Invoke(finger);
            OnFingerUp?.Invoke(finger);
        }

        internal static void Reset()
        {
            OnFingerDown = null;
            OnFingerUp = null;
            OnFingerSwipe = null;
        }
    }
}

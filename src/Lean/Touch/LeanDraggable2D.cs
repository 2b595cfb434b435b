using UnityEngine;

namespace Lean.Touch
{
    // This script allows you to drag this GameObject 
    [RequireComponent(typeof(Collider2D))]
    public class LeanDraggable2D : MonoBehaviour
    {
        [Tooltip("This stores the layers we want the raycast to hit (make sure this GameObject's layer is included!)")]
        public LayerMask LayerMask = UnityEngine.Physics.DefaultRaycastLayers;

        // This keeps track of the finger we're dragging with
        private LeanFinger draggingFinger;

        protected virtual void OnEnable()
        {
            // Hook into the OnFingerDown event
            LeanTouch.OnFingerDown += OnFingerDown;

            // Hook into the OnFingerUp event
            LeanTouch.OnFingerUp += OnFingerUp;
        }

        protected virtual void OnDisable()
        {
            // Unhook from the OnFingerDown event
            LeanTouch.OnFingerDown -= OnFingerDown;

            // Unhook from the OnFingerUp event
            LeanTouch.OnFingerUp -= OnFingerUp;
        }

        protected virtual void LateUpdate()
        {
            // If we're dragging with a finger
            if (draggingFinger != null && Camera.main != null)
            {
                // Update the GameObject's screen position using the dragging finger's position
                var screenPosition = Camera.main.WorldToScreenPoint(transform.position);
                    screenPosition += (Vector3)draggingFinger.DeltaScreenPosition;

                // Update the GameObject's position
                transform.position = Camera.main.ScreenToWorldPoint(screenPosition);
            }
        }

        private void OnFingerDown(LeanFinger finger)
        {
            // Raycast information
            var worldPosition = finger.GetWorldPosition(1.0f);
            var hit           = Physics2D.OverlapPoint(worldPosition, LayerMask);

            // Overlap?
            if (hit != null && IsChildOf(hit.transform) == true)
            {
                draggingFinger = finger;
            }
        }

        private void OnFingerUp(LeanFinger finger)
        {
            // Stop dragging with this finger?
            if (finger == draggingFinger)
            {
                draggingFinger = null;
            }
        }

        private bool IsChildOf(Transform target)
        {
            if (target != null)
            {
                if (target == transform)
                {
                    return true;
                }

                return IsChildOf(target.parent);
            }

            return false;
        }
    }
}

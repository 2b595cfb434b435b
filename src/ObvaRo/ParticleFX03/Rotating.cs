/*
 * Spins the transform every frame by rotationSpeed degrees per second in the chosen space.
 * ForcedRotation applies the same rotation for any time step at once.
 */
using UnityEngine;

namespace ObvaRo.ParticleFX03
{
    public class Rotating : MonoBehaviour
    {
        public Vector3 rotationSpeed = Vector3.zero;
        public Space relativeTo = Space.Self;

        void Update()
        {
            transform.Rotate(rotationSpeed * Time.deltaTime, relativeTo);
        }

        public void ForcedRotation(float time)
        {
            transform.Rotate(rotationSpeed * time, relativeTo);
        }
    }
}

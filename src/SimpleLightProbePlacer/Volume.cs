/*
 * A serializable value type that pairs an origin with a size and compares by value. Two volumes
 * are equal when both vectors match exactly (Vector3.Equals, as the hash uses), and the operators,
 * both Equals overloads and the hash all go through that one comparison.
 */
using UnityEngine;

namespace SimpleLightProbePlacer
{
    [System.Serializable]
    public struct Volume
    {
        [SerializeField] private Vector3 m_origin;
        [SerializeField] private Vector3 m_size;

        public Volume( Vector3 origin, Vector3 size )
        {
            m_origin = origin;
            m_size = size;
        }

        public Vector3 Origin => m_origin;
        public Vector3 Size => m_size;
        
        public static bool operator==( Volume left, Volume right )
        {
            return left.Equals( right );
        }

        public static bool operator!=( Volume left, Volume right )
        {
            return !left.Equals( right );
        }
        
        public bool Equals( Volume other )
        {
            return Origin.Equals( other.Origin ) && Size.Equals( other.Size );
        }
        
        public override bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) return false;
            // Unboxes only after the type test, so an object of any other type gives false instead
            // of throwing.
            return obj is Volume && Equals( (Volume) obj );
        }
        
        public override int GetHashCode()
        {
            // Multiplying the origin hash by 397 before the XOR means swapping origin and size
            // usually gives a different hash.
            return Origin.GetHashCode() * 397 ^ Size.GetHashCode();
        }

        public override string ToString()
        {
            return $"Origin: {Origin}, Size: {Size}";
        }
    }
}

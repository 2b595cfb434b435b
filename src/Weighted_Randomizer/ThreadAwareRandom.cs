/*
 * Keeps a private System.Random per instance, so separate instances give independent sequences.
 * The parameterless constructor seeds each instance from one static generator shared by all
 * instances, and it locks that generator while doing so. After construction an instance draws only
 * from its own generator, including the 64-bit methods from RandomExtensionMethods.
 */
using System;

namespace Weighted_Randomizer
{
    public class ThreadAwareRandom
    {
        #region Constructors

        public ThreadAwareRandom()
        {
            lock (_global)     //Lock _global to keep shared RNG-ness
            {
                int seed = _global.Next();  //Generate seed locally
                _local = new Random(seed);
            }
        }

        /// <summary>
        /// A fixed seed gives a repeatable sequence and leaves the shared generator untouched.
        /// </summary>
        public ThreadAwareRandom(int seed)
        {
            _local = new Random(seed);
        }

        #endregion

        #region Properties

        static readonly Random _global = new Random();

        private Random _local;

        #endregion

        #region Methods

        public int Next()
        {
            return _local.Next();
        }

        public int Next(int maxValue)
        {
            return _local.Next(maxValue);
        }

        public int Next(int minValue, int maxValue)
        {
            return _local.Next(minValue, maxValue);
        }

        public double NextDouble()
        {
            return _local.NextDouble();
        }

        public long NextLong()
        {
            return _local.NextLong();
        }

        public long NextLong(long max)
        {
            return _local.NextLong(max);
        }
        public long NextLong(long min, long max)
        {
            return _local.NextLong(min, max);
        }
        #endregion
    }

}

/*
 * Extension methods on System.Random that give uniformly spread 64-bit integers. The two-bound
 * overload does the work: it turns the span into an unsigned range and draws 8 random bytes per
 * try. It rejects draws from the uneven top of the ulong space before taking a modulo, so every
 * value in the range is equally likely. The other overloads only supply bounds.
 */
using System;

namespace Weighted_Randomizer
{
    public static class RandomExtensionMethods
    {
        /// <summary>
        ///     Returns a random number.
        /// </summary>
        /// <param name="random"></param>
        /// <param name="min">The inclusive lowerbound of the random number returned.</param>
        /// <param name="max">The exclusive upperbound of the random number returned.</param>
        /// <returns>A 64-bit signed integer greater than or equal to min and less than max; that is, the range of return 
        /// values ordinarily includes min but not max.  However, if max equals min then min is returned</returns>
        public static long NextLong(this Random random, long min, long max)
        {
            if (max < min)
            {
                throw new ArgumentOutOfRangeException("max", "max must be >= min!");
            }
            // The subtraction may wrap. For min = long.MinValue and max = long.MaxValue it gives
            // -1 in the default unchecked context, which casts to ulong.MaxValue, the true width
            // of the span.
            ulong uRange = (ulong)(max - min);
            if (uRange == 0)
            {
                return min;
            }

            //Generate random unsigned integer inside a range that allows for modulo operation without bias
            ulong ulongRand;
            // Draws above the threshold are retried so that the accepted values split evenly by
            // uRange. For uRange = 10, ulong.MaxValue % 10 is 5, so the threshold is
            // ulong.MaxValue - 6, which leaves 18446744073709551610 accepted values: ten equal
            // groups.
            do
            {
                byte[] buf = new byte[8];
                random.NextBytes(buf);
                ulongRand = (ulong)BitConverter.ToInt64(buf, 0);
            } while (ulongRand > ulong.MaxValue - ((ulong.MaxValue % uRange) + 1) % uRange);

            // Adding min wraps back into [min, max) even when the remainder exceeds long.MaxValue,
            // because the arithmetic is modulo 2^64.
            return (long)(ulongRand % uRange) + min;
        }
        /// <summary>
        ///     Returns a nonnegative random number.
        /// </summary>
        /// <param name="random"></param>
        /// <param name="max">The exclusive upperbound of the random number returned. must be greater than 0</param>
        /// <returns>A 64-bit signed integer greater than or equal to 0 and less than max; that is, the range of return 
        /// values ordinarily includes 0 but not max.  However, if max equals 0 then 0 is returned</returns>
        public static long NextLong(this Random random, long max)
        {
            return random.NextLong(0, max);
        }
        /// <summary>
        ///     Returns a random number.
        /// </summary>
        /// <param name="random"></param>
        /// <returns>A 64-bit signed integer greater than or equal to long.MinValue and less than long.MaxValue</returns>
        public static long NextLong(this Random random)
        {
            return random.NextLong(long.MinValue, long.MaxValue);
        }
    }


}

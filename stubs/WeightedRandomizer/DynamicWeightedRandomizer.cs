// Stand-in for the Weighted Item Randomizer library's IWeightedRandomizer<TKey> and DynamicWeightedRandomizer<TKey>.
// The library's own random source (src/Weighted_Randomizer/ThreadAwareRandom.cs) is in the game's assembly, which
// this one cannot see, so it draws from the engine's Random, as the game's other rolls do.
using System;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
    public interface IWeightedRandomizer<TKey>
    {
        void Add(TKey key, int weight);
        TKey NextWithReplacement();
    }

    public class DynamicWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
    {
        readonly Dictionary<TKey, int> weights = new Dictionary<TKey, int>();
        long totalWeight;

        // A key can be added once (a second Add of the same key throws ArgumentException).
        public void Add(TKey key, int weight)
        {
            weights.Add(key, weight);
            totalWeight += weight;
        }

        // Picks a key with probability weight / total weight and leaves it in the randomizer.
        public TKey NextWithReplacement()
        {
            long pick = UnityEngine.Random.Range(0, (int)totalWeight);
            foreach (KeyValuePair<TKey, int> entry in weights)
            {
                if (pick < entry.Value)
                {
                    return entry.Key;
                }
                pick -= entry.Value;
            }
            throw new InvalidOperationException("There are no items with a weight in the randomizer");
        }
    }
}

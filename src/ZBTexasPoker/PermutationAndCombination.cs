using System.Collections.Generic;

namespace Algorithms
{
    /// <summary>
    /// Subsets of a set of items, used by the AI to look at every k cards out of a hand.
    /// </summary>
    public class PermutationAndCombination<T>
    {
        /// <summary>
        /// Every way to take k of the items, each as a new array holding the same items in their
        /// original order; subsets come in lexicographic order of positions, e.g. for a, b, c and
        /// k = 2: {a, b}, {a, c}, {b, c}. No subset when k is more than the item count.
        /// </summary>
        public static List<T[]> GetCombination(T[] items, int k)
        {
            List<T[]> result = new List<T[]>();
            if (k < 0 || k > items.Length)
            {
                return result;
            }
            int[] index = new int[k];
            for (int i = 0; i < k; i++)
            {
                index[i] = i;
            }
            while (true)
            {
                T[] combination = new T[k];
                for (int i = 0; i < k; i++)
                {
                    combination[i] = items[index[i]];
                }
                result.Add(combination);

                // Moves the rightmost position that can still advance, and resets the ones after it.
                int p = k - 1;
                while (p >= 0 && index[p] == items.Length - k + p)
                {
                    p--;
                }
                if (p < 0)
                {
                    return result;
                }
                index[p]++;
                for (int i = p + 1; i < k; i++)
                {
                    index[i] = index[i - 1] + 1;
                }
            }
        }
    }
}

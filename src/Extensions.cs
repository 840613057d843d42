/*
 * Shuffles a list in place with a Fisher–Yates pass driven by a cryptographic random source.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class Extensions
{
    // Part of the custom deck shuffle code
    public static void Shuffle<T>(this IList<T> list)
    {
        RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
        int n = list.Count;
        while (n > 1)
        {
            byte[] box = new byte[4];
            // Rolls at or above bound are redrawn so that each of the n positions is equally
            // likely. Example: n = 52 gives bound 4294967248, so the 48 highest values are
            // rejected.
            uint bound = (uint)n * (uint.MaxValue / (uint)n);
            uint roll;
            do
            {
                provider.GetBytes(box);
                roll = System.BitConverter.ToUInt32(box, 0);
            }
            while (!(roll < bound));
            // The chosen element swaps into position n-1 after n is decremented, so lists of 0 or
            // 1 items stay unchanged.
            int k = (int)(roll % (uint)n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}

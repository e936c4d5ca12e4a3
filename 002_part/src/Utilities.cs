/*
 * Static helpers for in-place Fisher-Yates shuffles of lists and arrays and a layer-mask
 * membership test.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Utilities
{
    public static void Shuffle<T>(ref List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // The int overload of Random.Range excludes its upper bound, so k spans 0 to n and any
            // remaining item can land in slot n.
            var k = Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static void Shuffle<T>(ref T[] list)
    {
        int n = list.Length;
        while (n > 1)
        {
            n--;
            var k = Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static bool ContainsLayer(LayerMask mask, int layer)
    {
        // Tests one bit of the mask: for mask 10 (binary 1010) and layer 3, shifting right by 3
        // leaves 1, so it returns true.
        return ((mask >> layer) & 1) == 1;
    }
}

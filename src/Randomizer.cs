/*
 * Shuffles the given list in place with Fisher-Yates swaps and returns that same list.
 */
using System.Collections.Generic;
using UnityEngine;


public class Randomizer : MonoBehaviour
{
    public static List<T> Randomize<T>(List<T> items)
    {
        System.Random r = new System.Random();
        for (int i = 0; i < items.Count - 1; i++)
        {
            // j may equal i, which lets an item keep its slot.
            int j = r.Next(i, items.Count);

            T x = items[i];
            items[i] = items[j];
            items[j] = x;
        }
        return items;
    }
}

/*
 * Reads an element with the index clamped into range: -3 returns the first item, and 10 on a
 * four-item list returns the item at index 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListSystem : MonoBehaviour
{
    public static T GetClampObject<T>(List<T> list, int index)
    {
        if (index < 0)
        {
            index = 0;
        }

        if (index >= list.Count)
        {
            return list[list.Count - 1];
        }

        return list[index];
    }
}

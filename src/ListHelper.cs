/*
 * Extension accessors for string, int and float lists that tolerate indexes past the end. Get
 * returns the element or a default (null or 0). Set writes when in range and logs an error
 * otherwise. GetCount wraps Count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListHelper {

    public static string Get(this List<string> list, int index)
    {
        // Only the upper bound is checked; a negative index still reaches the list indexer, which
        // throws ArgumentOutOfRangeException.
        if (index < list.Count)
        {
            return list[index];
        }
        return null;
    }

    public static int Get(this List<int> list, int index)
    {
        if (index < list.Count)
        {
            return list[index];
        }

        // A missing index and a stored 0 both return 0, so callers cannot tell them apart.
        return 0;
    }

    public static float Get(this List<float> list, int index)
    {
        if (index < list.Count)
        {
            return list[index];
        }

        return 0;
    }



    public static void Set(this List<string> list, int index, string value)
    {
        // Set never grows the list; writing at index Count is logged, not appended.
        if (index < list.Count)
        {
            list[index] = value;
        }
        else
        {
            Debug.LogError("超出范围");
        }
    }

    public static void Set(this List<int> list, int index, int value)
    {
        if (index < list.Count)
        {
            list[index] = value;
        }
        else
        {
            Debug.LogError("超出范围");
        }
    }

    public static void Set(this List<float> list, int index, float value)
    {
        if (index < list.Count)
        {
            list[index] = value;
        }
        else
        {
            Debug.LogError("超出范围");
        }
    }

    public static int GetCount(this List<string> list)
    {
        return list.Count;
    }

    public static int GetCount(this List<int> list)
    {
        return list.Count;
    }

    public static int GetCount(this List<float> list)
    {
        return list.Count;
    }
}

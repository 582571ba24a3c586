/*
 * Extension that finds a descendant by name at any depth, returning null if none matches.
 */
using UnityEngine;

public static class TransformHelper
{
    public static Transform FindChildByName(this Transform currentTF, string childName)
    {
        Transform child = currentTF.Find(childName);
        if (child != null)
        {
            return child;
        }
        // Each child's whole subtree is searched in index order, and the first hit is returned.
        for (int i = 0; i < currentTF.childCount; i++)
        {
            child = FindChildByName(currentTF.GetChild(i), childName);
            if (child != null) return child;
        }
        return null;
    }
}

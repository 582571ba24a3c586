/*
 * Copies inspector-assigned components into a given Lua table under string keys and returns that
 * same table. When no array is assigned, it logs an error and returns null.
 */
using UnityEngine;
using LuaInterface;
using System;

public class InitiateLuaTable : MonoBehaviour
{
    public Compnt[] compnts;

    [Serializable]
    public struct Compnt
    {
        public string key;
        public Component cpnt;
    }

    public LuaTable Initiate(LuaTable table)
    {
        if (compnts == null)
        {
            Debug.LogError("此脚本似乎没有任何作用,请移除!" + this.gameObject);
            return null;
        }

        for (int i = 0; i < compnts.Length; i++)
        {
            // An entry with a key is stored under that key, and a later entry with the same key
            // replaces the earlier one.
            if (compnts[i].key.Length > 0)
            {
                table[compnts[i].key] = compnts[i].cpnt;
            }
            else
            {
                // With an empty key, the name of the component's GameObject is used with "(Clone)"
                // removed, so "Icon(Clone)" is stored as "Icon".
                string keyName = compnts[i].cpnt.name;
                if (keyName.IndexOf("(Clone)") > -1)
                    keyName = keyName.Replace("(Clone)", string.Empty);
                table[keyName] = compnts[i].cpnt;
            }
        }
        return table;
    }
}

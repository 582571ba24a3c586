/*
 * Serializable record of one object pool's settings, holding data only.
 */
using System;
using UnityEngine;
 
namespace LuaFramework
{
    [System.Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }
}

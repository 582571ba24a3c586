/*
 * Holds one view stack's view IDs, base sorting order, base z depth and parent transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    class ViewStack
    {
        public List<uint> m_viewList = new List<uint>();
        public int m_baseOrder = 0;
        public int m_baseZDeep = 0;
        public Transform m_parentTrans = null;
    }

}

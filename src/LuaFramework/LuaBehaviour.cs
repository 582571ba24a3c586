/*
 * A View that drives a Lua table. Initiate keeps the table, publishes inspector-listed components
 * and GameObjects into it by name and then registers for messages. Unity lifecycle callbacks are
 * forwarded to Lua functions of the same name, with the table passed as the first argument, as
 * self. Each callback does nothing in Lua until Initiate has run. OnDestroy disposes the table and
 * unregisters. CombineToMesh is a separate helper that merges child skinned meshes.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

namespace LuaFramework
{
    public class LuaBehaviour : View
    {

        [Serializable]
        public struct NodePair
        {
            public string name;
            public GameObject obj;
        }
        [Serializable]
        public struct Compnt
        {
            public string key;
            public Component cpnt;
        }
        /// <summary>
        /// These are cached after the first lookup that finds a function. While the Lua table lacks
        /// one, the lookup repeats every frame.
        /// </summary>
        protected LuaFunction m_updateFunc;
        protected LuaFunction m_fixedUpdateFunc;
        protected LuaTable table_;

        public NodePair[] objs;

        public Compnt[] compnts;

        public void Initiate(LuaTable table)
        {
            table_ = table;
            // The early return happens only when both arrays are null. It comes before
            // InitMessage, so such an instance registers for no messages.
            if (compnts == null && objs == null)
            {
                Debug.LogWarning("此脚本似乎没有任何作用,请移除!" + this.gameObject);
                return;
            }

            // Components follow the same naming as InitiateLuaTable: the explicit key, or else the
            // GameObject name with "(Clone)" removed.
            for (int i = 0; i < compnts.Length; i++)
            {
                if (compnts[i].key.Length > 0)
                {
                    table_[compnts[i].key] = compnts[i].cpnt;
                }
                else
                {
                    string keyName = compnts[i].cpnt.name;
                    if (keyName.IndexOf("(Clone)") > -1)
                        keyName = keyName.Replace("(Clone)", string.Empty);
                    table_[keyName] = compnts[i].cpnt;
                }
            }

            for (int i = 0; i < objs.Length; i++)
            {
                // An object with an empty name is stored under its GameObject's name as is, and
                // "(Clone)" is not stripped here.
                if (objs[i].name != string.Empty)
                {
                    table_[objs[i].name] = objs[i].obj;
                }
                else
                {
                    table_[objs[i].obj.name] = objs[i].obj;
                }
            }
            // Message registration comes last, once the table holds every entry.
            InitMessage();
        }

        protected void Awake() {
            if (table_ != null)
            {
                // Unlike Update, this lookup is not cached, so the Lua function is found again on
                // each call.
                LuaFunction func = table_["Awake"] as LuaFunction;
                if (func != null)
                {
                    func.Call(table_);
                }
            }
            // The Lua Awake runs before the base View's Awake.
            base.Awake();
        }

        protected void Start() {
            if (table_ != null)
            {
                LuaFunction func = table_["Start"] as LuaFunction;
                if (func != null)
                {
                    func.Call(table_);
                }
            }
        }

        protected void Update() {
            if (table_ != null)
            {
                if (m_updateFunc == null)
                {
                    m_updateFunc = table_["Update"] as LuaFunction;
                }
                if (m_updateFunc != null)
                {
                    // Update passes Time.deltaTime as a second argument, while FixedUpdate passes
                    // only the table.
                    m_updateFunc.Call(table_, Time.deltaTime);
                }
            }
        }

        protected void FixedUpdate() {
            if (table_ != null)
            {
                if (m_fixedUpdateFunc == null)
                {
                    m_fixedUpdateFunc = table_["FixedUpdate"] as LuaFunction;
                }
                if (m_fixedUpdateFunc != null)
                {
                    m_fixedUpdateFunc.Call(table_);
                }
            }
        }

        protected void OnEnable() {
            if (table_ != null)
            {
                LuaFunction func = table_["OnEnable"] as LuaFunction;
                if (func != null)
                {
                    func.Call(table_);
                }
            }
        }

        protected void OnDisable() {
            if (table_ != null)
            {
                LuaFunction func = table_["OnDisable"] as LuaFunction;
                if (func != null)
                {
                    func.Call(table_);
                }
            }
        }

        protected void OnDestroy() {
            if (table_ != null)
            {
                // Clearing the field after disposal makes any later callback on this object skip
                // Lua. UninitMessage then removes the message registration.
                table_.Dispose(true);
                table_ = null;
            }
            UninitMessage();
            base.OnDestroy();
        }
        /// <summary>
        /// Each name is added to m_messageList and logged before the parameterless InitMessage
        /// registers the list.
        /// </summary>
        public void InitMessage(string[] messages)
        {
            for (int i = 0; i < messages.Length; i++)
            {
                m_messageList.Add(messages[i]);
                Debug.Log("add Message " + messages[i]);
            }
            InitMessage();
        }
        /// <summary>
        /// Only when the Lua table defines OnMessage is the message cast to IMessage. A message of
        /// any other type then throws InvalidCastException. Lua receives the message's Name and
        /// Table.
        /// </summary>
        public override void OnMessage(object sender, object message)
        {
            if (table_ != null)
            {
                LuaFunction func = table_["OnMessage"] as LuaFunction;
                if (func != null)
                {
                    IMessage temp = (IMessage)message;
                    func.Call(table_, temp.Name, temp.Table);
                }
            }
        }

        /// <summary>
        /// The result is null before Initiate and after OnDestroy.
        /// </summary>
        public LuaTable GetLuaTable()
        {
            return table_;
        }

        /// <summary>
        /// Merges every SkinnedMeshRenderer under _go into one renderer on _go. Each submesh
        /// becomes one CombineInstance, and bones are concatenated in renderer order. Each source
        /// renderer's GameObject but _go itself (a renderer from an earlier call) is destroyed at
        /// the end of the frame. At least one material must exist, or materials[0] throws.
        /// </summary>
        public void CombineToMesh(GameObject _go)
        {
            // The result includes a renderer on _go itself, so a renderer left by an earlier call
            // is merged again.
            SkinnedMeshRenderer[] combines = _go.GetComponentsInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer[];

            List<CombineInstance> combineList = new List<CombineInstance>();
            List<Material> materials = new List<Material>();
            List<Transform> bones = new List<Transform>();

            for (int i = 0; i < combines.Length; i++)
            {
                materials.AddRange(combines[i].materials);
                bones.AddRange(combines[i].bones);

                // Each submesh adds one CombineInstance: a renderer with 3 submeshes adds 3.
                for (int j = 0; j < combines[i].sharedMesh.subMeshCount; j++)
                {
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = combines[i].sharedMesh;
                    ci.subMeshIndex = j;
                    combineList.Add(ci);
                }
                if (combines[i].gameObject != _go)
                {
                    // Destroy is deferred to the end of the frame, so the loop can still read this
                    // renderer's mesh and bones.
                    Destroy(combines[i].gameObject);
                }
            }

            SkinnedMeshRenderer smr = _go.GetComponent<SkinnedMeshRenderer>();
            if (smr == null)
            {
                smr = _go.AddComponent<SkinnedMeshRenderer>();
            }

            // A new Mesh is created on every call rather than reusing the existing one.
            smr.sharedMesh = new Mesh();
            smr.bones = bones.ToArray();
            // All materials are collected, but only the first is assigned, which fits the single
            // submesh made below.
            smr.materials = new Material[1] { materials[0] };
            smr.rootBone = _go.transform;

            // mergeSubMeshes true folds every instance into one submesh, and useMatrices false
            // leaves the vertices untransformed.
            smr.sharedMesh.CombineMeshes(combineList.ToArray(), true, false);
        }
    }
}

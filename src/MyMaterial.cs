/*
 * Materials maps names to materials from its serialized materials list, building the table in
 * Init, which must run first. Init throws on a duplicate name, and GetMaterialByName throws
 * KeyNotFoundException on an unknown one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct MaterialPair
{
    public string name;
    public Material material;

    public MaterialPair(string name, Material material)
    {
        this.name = name;
        this.material = material;
    }
}


public class Materials : MonoBehaviour
{
    public List<MaterialPair> materials = new List<MaterialPair>();
    private Dictionary<string, Material> m_dict = new Dictionary<string, Material>();
    public void Init()
    {
        // Clearing first lets a repeated Init rebuild the table.
        m_dict.Clear();
        for (var i = 0; i < materials.Count; ++i)
        {
            m_dict.Add(materials[i].name, materials[i].material); ;
        }
    }

    public Material GetMaterialByName(string name)
    {
        return m_dict[name];
    }
}

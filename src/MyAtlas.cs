/*
 * Atlas maps names to sprites from its serialized sprites list, and Init must run before
 * GetSpriteByName. A duplicate name makes Init throw, and an unknown name makes GetSpriteByName
 * throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct SpritePair
{
    public string name;
    public Sprite sprite;

    public SpritePair(string name,Sprite sprite)
    {
        this.name = name;
        this.sprite = sprite;
    }
}
public class Atlas : MonoBehaviour
{
    public List<SpritePair> sprites = new List<SpritePair>();
    private Dictionary<string, Sprite> m_spriteDict = new Dictionary<string, Sprite>();
    public void Init()
    {
        m_spriteDict.Clear();
        for (var i = 0; i < sprites.Count; ++i)
        {
            m_spriteDict.Add(sprites[i].name, sprites[i].sprite);;
        }
    }

    public Sprite GetSpriteByName(string name)
    {
        return m_spriteDict[name];
    }
}

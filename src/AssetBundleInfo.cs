/*
 * Pairs a loaded AssetBundle with a reference count that starts at zero.
 */
using UnityEngine;
using LuaInterface;
public class AssetBundleInfo
{
    public AssetBundle m_AssetBundle;
    public int m_ReferencedCount;

    public AssetBundleInfo(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 0;
    }
}

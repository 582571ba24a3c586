/*
 * Lays out the child Images of this transform as if they sat on a wheel turning about a horizontal
 * axis. The angle of child i is degree − i·stepDegree, wrapped to ±180°. That angle sets the
 * child's height (radius·sin) and its height scale (cos). It also sets per-material shader values
 * (_Center, _Shrink, _Degree, _Size, _AtlasRect) and a render queue that rises toward the centre.
 * Each child gets its own material copy so these values differ per child. LateUpdate compares
 * cached copies with the public fields to decide which values to rewrite. RefreshChildren only
 * sets a flag, and the next LateUpdate rebuilds the list, recentres on child 3 and reports it to
 * Lua.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Wheel : MonoBehaviour {

    /// <summary>
    /// Its children other than the last are drawn in front of every wheel child.
    /// </summary>
    public Transform selector;
    /// <summary>
    /// Start sets this to 2000 whatever the Inspector holds.
    /// </summary>
    public int baseRenderQueue = 3000;
    /// <summary>
    /// Wheel rotation in degrees; the child whose angle comes out near 0 is the one at the centre.
    /// </summary>
    public float degree;
    /// <summary>
    /// Extra scale at exactly 0°, fading linearly to none at 10°.
    /// </summary>
    public float centerScale = 0.2f;
    public float stepDegree = 20;
    public float radius = 100;
    [Range(0, 1)]
    public float shrink = 0.5f;
    public Vector2 childSize;

    private Transform m_baseTrans;
    /// <summary>
    /// Starts at −999 so the first IsDegreeDirty call reports a change.
    /// </summary>
    private float m_degree = -999;
    private List<Image> m_children = new List<Image>();
    private float m_centerX;
    private float m_centerY;
    private float m_centerZ;
    private float m_shrink;
    private float m_childSizeX;
    private float m_childSizeY;
    /// <summary>
    /// Set each frame to the child within 10° of centre, if any.
    /// </summary>
    public Image atImage;
    private bool m_forceDirty;


    void Start() {
        m_baseTrans = LuaFramework.LuaHelper.GetPanelManager().UIRoot.transform.Find("Canvas");
        baseRenderQueue = 2000;
        if (selector != null) {
            // Queues 2091 + i sit above the highest wheel queue, base + 90 = 2090, so the selector
            // stays in front.
            for (int i = 0; i < selector.childCount - 1; i++) {
                Image img = selector.GetChild(i).GetComponent<Image>();
                img.material = new Material(img.material);
                img.material.renderQueue = baseRenderQueue + 91 + i;
            }
        }
    }

    //手动更新方法（暂时要队起局放到最后）
    public void UpdadeRefreshChildren() {
        // The material copies of the last refresh go at the frame's end, after the new ones are copied from them.
        foreach (Image child in m_children) Destroy(child.material);
        m_children.Clear();

        // Same rebuild as the forced branch of LateUpdate, but it keeps degree and atImage and
        // sends nothing to Lua.
        for (int i = 0; i < transform.childCount; i++) {
            Image img = transform.GetChild(i).GetComponent<Image>();
            if (img.gameObject != null) {
                Material mat = new Material(img.material);
                img.material = mat;

                m_children.Add(img);
                Vector2 fullSize = new Vector2(img.sprite.texture.width, img.sprite.texture.height);
                Rect fillRect = img.sprite.textureRect;
                // Sprite bounds as 0–1 fractions of its texture; for example, a sprite covering x
                // 0–128 in a 512-wide texture gives 0 and 0.25.
                mat.SetVector("_AtlasRect", new Vector4(fillRect.xMin / fullSize.x, fillRect.yMin / fullSize.y, fillRect.xMax / fullSize.x, fillRect.yMax / fullSize.y));
            }
        }
    }

    void LateUpdate() {
        // A forced refresh marks position, angle and size as changed, so every material copy gets
        // all its values again.
        bool posDirty = IsPosDirty() | m_forceDirty;
        bool degreeDirty = IsDegreeDirty() | m_forceDirty;
        bool childDirty = IsChildDirty() | m_forceDirty;
        if (m_forceDirty) {
            foreach (Image child in m_children) Destroy(child.material);
            m_children.Clear();

            for (int i = 0; i < transform.childCount; i++) {
                Image img = transform.GetChild(i).GetComponent<Image>();

                if (img.gameObject != null) {
                    Material mat = new Material(img.material);
                    img.material = mat;

                    m_children.Add(img);
                    Vector2 fullSize = new Vector2(img.sprite.texture.width, img.sprite.texture.height);
                    Rect fillRect = img.sprite.textureRect;
                    mat.SetVector("_AtlasRect", new Vector4(fillRect.xMin / fullSize.x, fillRect.yMin / fullSize.y, fillRect.xMax / fullSize.x, fillRect.yMax / fullSize.y));
                }
            }
            // With degree = 3·stepDegree, child 3 gets angle 0 and sits at the centre; this needs
            // at least four children, or m_children[3] throws.
            degree = stepDegree * 3;
            atImage = m_children[3];
            m_forceDirty = false;
            ForLuaHelper.SendMsgToLua("HeroSlideEnd", atImage);
        }

        for (int i = 0; i < m_children.Count; i++) {
            var img = m_children[i];
            if (posDirty) {
                img.material.SetVector("_Center", new Vector4(m_centerX, m_centerY, m_centerZ));
                img.material.SetFloat("_Shrink", m_shrink);
            }

            // C# % keeps the sign of the left operand, so the result lies in (−360, 360) before
            // wrapping; for example, i = 0 and degree 200 gives 200, which becomes −160.
            float deg = (-i * stepDegree + degree) % 360;
            if (deg > 180) deg -= 360;
            if (deg < -180) deg += 360;
            img.material.SetFloat("_Degree", deg);

            // The child's height on screen is radius·sin(angle), and its height scale is
            // cos(angle).
            img.transform.localPosition = new Vector3(0, m_centerZ * Mathf.Sin(Mathf.Deg2Rad * deg), 0);
            img.rectTransform.sizeDelta = new Vector2(m_childSizeX, m_childSizeY * Mathf.Cos(Mathf.Abs(Mathf.Deg2Rad * deg)));

            //设置选择框根据当前子物体中心缩放,下方判断是选择框没有转动过的多余部分
            if (Mathf.Abs(deg) < 10) {
                // At 4° with centerScale 0.2 this gives 1 + 0.2·6/10 = 1.12.
                float scale = 1 + centerScale * (10 - Mathf.Abs(deg)) / 10;
                //图片显示放大效果
                img.material.SetVector("_Size", new Vector2(m_childSizeX * scale, m_childSizeY * scale));

                atImage = img;
                img.gameObject.SetActive(true);

            } else if (Mathf.Abs(deg) > 90) {
                img.material.SetVector("_Size", new Vector2(0, 0));
                // Children past 90° are on the far side of the wheel and are hidden.
                img.gameObject.SetActive(false);
            } else {
                //图片显示大小
                img.material.SetVector("_Size", new Vector2(m_childSizeX, m_childSizeY));
                img.gameObject.SetActive(true);
            }

            if (Mathf.Abs(deg) < 90) {
                // At 0° the queue is base + 90 and at 45.5° it is base + 45; children at 90° or
                // more keep their previous queue.
                img.material.renderQueue = baseRenderQueue + (90 - (int)Mathf.Abs(deg));
            }

            // Runs last, so a size change writes the plain size over the centre enlargement for
            // this frame.
            if (childDirty) {
                img.material.SetVector("_Size", new Vector2(m_childSizeX, m_childSizeY));
            }
        }
    }

    //包括子节点的更新
    public void RefreshChildren() {
        // Takes effect in the next LateUpdate.
        m_forceDirty = true;
    }

    bool IsPosDirty() {
        bool ok = true;
        // The wheel's position in the Canvas's local space, which is found in Start.
        Vector3 pos = m_baseTrans.InverseTransformPoint(transform.position);
        bool change = false;
        if (m_centerX != pos.x) {
            m_centerX = pos.x;
            change = change | ok;
        }
        if (m_centerY != pos.y) {
            m_centerY = pos.y;
            change = change | ok;
        }
        // radius is cached as the Z part of the centre, which is also the height used for child
        // placement.
        if (m_centerZ != radius) {
            m_centerZ = radius;
            change = change | ok;
        }
        if (m_shrink != shrink) {
            m_shrink = shrink;
            change |= ok;
        }
        return change;
    }

    bool IsDegreeDirty() {
        bool change = false;
        if (m_degree != degree) {
            m_degree = degree;
            change = change | true;
        }
        return change;
    }

    /// <summary>
    /// Caches childSize; the plain per-child size in LateUpdate is read from these copies.
    /// </summary>
    bool IsChildDirty() {
        bool change = false;
        if (m_childSizeX != childSize.x) {
            m_childSizeX = childSize.x;
            change = change | true;
        }
        if (m_childSizeY != childSize.y) {
            m_childSizeY = childSize.y;
            change = change | true;
        }

        return change;
    }

}

/*
 * Tweens a shader float named _percent on the child Images through DOTween. Init runs once and
 * gives each child Image the same copy of the atlas manager's UIColor material. Play tweens the
 * stored percentage toward a target value and pushes each step to every Image's material.
 * OnDestroy frees the copy. The DOWhite extension adds the component to an Image when it is
 * missing.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ixteria
{
    public class ImageWhiteAnim : MonoBehaviour
    {

        Image[] m_images;

        bool m_isInited = false;

        float m_percent;

        Material material;//声明材质
        void Start()
        {
        }

        public void Init()
        {
            if (m_isInited == false)
            {
                Material tempMaterial = LuaFramework.LuaHelper.GetAtlasManager().GetMaterial("UIColor");
                // Setting floats on this copy leaves the original UIColor material asset
                // unchanged.
                material = Instantiate(tempMaterial);
                m_images = this.GetComponentsInChildren<Image>();
                for (int i = 0; i < m_images.Length; i++)
                {
                    m_images[i].material = material;
                }

                m_isInited = true;
            }
        }


        public Tweener Play(float endValue, float duration)
        {
            if (m_isInited == false)
            {
                Init();
            }
            // The tween starts from the last stored percentage, so a new call continues from where
            // the previous tween stopped.
            Tweener t = DOTween.To(() => m_percent, (v) => {
                m_percent = v;
                for (int i = 0; i < m_images.Length; i++)
                {
                    m_images[i].material.SetFloat("_percent", v);
                }
            }, endValue, duration);

            return t;
        }

        void OnDestroy()
        {
            if (material != null)
            {
                GameObject.Destroy(material);
            }
        }
    }

    public static class ImageWhiteAnimExpansion
    {
        public static Tweener DOWhite(this Image image, float endValue, float duration)
        {
            ImageWhiteAnim anim = image.GetComponent<ImageWhiteAnim>();
            if (anim == null)
            {
                anim = image.gameObject.AddComponent<ImageWhiteAnim>();
            }
            return anim.Play(endValue, duration);
        }
    }

}

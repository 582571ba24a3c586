/*
 * Hands out sprites and materials from prefabs loaded on first use, and fetches sprites from URLs
 * with a disk cache. Atlas prefabs are loaded synchronously from the Atlases group, initialised,
 * and kept in m_atlasDict for later lookups by name. LoadOnlineSprite queues callbacks per URL and
 * starts DownloadImage once per URL. That coroutine reads the image from the ImageCache folder if
 * it is there, otherwise from the network, then calls the queued callbacks and clears the queue.
 * Awake must run first, because GetFileName builds paths on the folder it sets.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Networking;


namespace LuaFramework
{
    public class AtlasManager : Manager
    {
        /// <summary>
        /// Loaded on the first GetMaterial call; while the Materials prefab cannot be found this
        /// stays null and the load is retried on every call.
        /// </summary>
        private Materials m_materials;
        private Dictionary<string, Atlas> m_atlasDict = new Dictionary<string, Atlas>();

        /// <summary>
        /// Sprites made from downloads, keyed by the requested URL; weak references let unused
        /// sprites be collected, after which a new request reloads them from the disk cache.
        /// </summary>
        private Dictionary<string, WeakReference> m_onlineCache = new Dictionary<string, WeakReference>();
        /// <summary>
        /// Callbacks waiting on a download, keyed by URL; an entry exists from the first request
        /// until DownloadImage for that URL ends.
        /// </summary>
        private Dictionary<string, List<Action<Sprite>>> m_onlineRequest = new Dictionary<string, List<Action<Sprite>>>();

        string path;

        private Dictionary<string, UnityEngine.U2D.SpriteAtlas> spriteAtlasDic = new Dictionary<string, SpriteAtlas>();


        public Dictionary<string, UnityEngine.U2D.SpriteAtlas> SpriteAtlasDic
        {
            get
            {
                return spriteAtlasDic;
            }

            set
            {
                spriteAtlasDic = value;
            }
        }

        void Awake()
        {
            path = Application.persistentDataPath + "/ImageCache/";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }

        public Material GetMaterial(string materialName)
        {
            if (m_materials == null)
            {
                var obj = ResManager.LoadPrefabSync("Atlases", "Materials") as GameObject;
                if (obj != null)
                {
                    m_materials = obj.GetComponent<Materials>();
                    m_materials.Init();
                }
            }

            if (m_materials != null)
            {
                return m_materials.GetMaterialByName(materialName);
            }
            else
            {
                Debug.LogError("注意没有找到这个材质:  " + materialName);
                Debug.LogError("需要手动添加 Resources / Atlases/ Materials: ");
            }
            return null;
        }

        public Sprite GetSprite(string spritePath)
        {
            // Expects "atlas/sprite"; with no '/' ss[1] is out of range and the call throws, and
            // anything after a second '/' is ignored.
            var ss = spritePath.Split('/');
            return GetSprite(ss[0], ss[1]);
        }

        public Sprite GetSprite(string atlasName, string spriteName)
        {
            Atlas atlas;
            if (!m_atlasDict.TryGetValue(atlasName, out atlas))
            {
                // A missing prefab is not cached, so the load is tried again on the next request
                // for this atlas.
                var obj = ResManager.LoadPrefabSync("Atlases", atlasName) as GameObject;

                if (obj != null)
                {
                    atlas = obj.GetComponent<Atlas>();
                    atlas.Init();
                    m_atlasDict.Add(atlasName, atlas);
                }
            }
            if (atlas != null)
            {
                return atlas.GetSpriteByName(spriteName);
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetSprite, sharing the atlas cache with it.
        /// </summary>
        public Sprite GetNewSprite(string atlasName, string spriteName)
        {
            Atlas atlas;
            if (!m_atlasDict.TryGetValue(atlasName, out atlas))
            {
                var obj = ResManager.LoadPrefabSync("Atlases", atlasName) as GameObject;

                if (obj != null)
                {
                    atlas = obj.GetComponent<Atlas>();
                    atlas.Init();
                    m_atlasDict.Add(atlasName, atlas);
                }
            }
            if (atlas != null)
            {
                return atlas.GetSpriteByName(spriteName);
            }

            return null;
        }

        public void LoadOnlineSprite(string url, Action<Sprite> callBack)
        {
            //待加载和请求列表改成了List  避免url相同的时候覆盖    因为存储到本地图片名字统一  可能会url相同
            if (m_onlineRequest.ContainsKey(url))
            {
                // A download for this URL is already running, so the callback only joins its queue
                // and the sprite cache is not checked.
                m_onlineRequest[url].Add(callBack);
            }
            else
            {

                WeakReference r;
                // A live cached sprite is handed back at once, without queuing or downloading.
                if (m_onlineCache.TryGetValue(url, out r) && r.IsAlive)
                {
                    callBack((r.Target) as Sprite);
                    return;
                }
                List<Action<Sprite>> list = new List<Action<Sprite>>();
                list.Add(callBack);
                m_onlineRequest.Add(url, list);
                StartCoroutine(DownloadImage(url));
            }

        }

        IEnumerator DownloadImage(string url)
        {
            bool hasCache = System.IO.File.Exists(GetFileName(url));
            string realUrl = hasCache ? "file:///" + GetFileName(url) : url;

            Sprite sprite = null;
            var www = new WWW(realUrl);

            yield return www;

            if (www.isDone && www.error == null)
            {
                try
                {
                    var texture = www.texture;
                    // A texture with a zero side is dropped, so sprite stays null and no callback
                    // runs.
                    if (texture.width == 0 || texture.height == 0)
                    {
                        Debug.LogError("图片有问题，丢弃");
                    }
                    else
                    {
                        // The pivot Vector2.zero puts the sprite's origin at its bottom-left
                        // corner.
                        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                        m_onlineCache[url] = new WeakReference(sprite);
                        // Only network downloads are written to disk; an image just read from the
                        // cache is not saved again.
                        if (!hasCache)
                        {
                            SaveFile(url, texture);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(" 捕获异常:" + ex.ToString());
                }
            }
            else
            {
                Debug.LogError(www.error);
            }
            www.Dispose();

            // On any failure the queued callbacks are not called; they are dropped when the entry
            // is removed below.
            if (sprite != null)
            {


                //从请求表取出回调，以及删除请求数据
                List<Action<Sprite>> list;
                if (m_onlineRequest.TryGetValue(url, out list))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i](sprite);
                    }
                }


            }

            // Removed on success and failure alike, so the next LoadOnlineSprite for this URL
            // starts a fresh request.
            m_onlineRequest.Remove(url);
        }

        private void SaveFile(string url, Texture2D texture)
        {
            var bytes = texture.EncodeToPNG();
            File.WriteAllBytes(GetFileName(url), bytes);
        }

        /// <summary>
        /// Maps a URL to its file in the ImageCache folder, ending in .gif when the URL does and
        /// .png otherwise; DownloadImage and SaveFile both use it, so reads and writes hit the same
        /// file.
        /// </summary>
        string GetFileName(string url)
        {
            string fileName;
            if (url.EndsWith(".gif"))
            {
                // The file name is the URL's md5, the same in every run (string.GetHashCode is not).
                fileName = path + Util.md5(url) + ".gif";
            }
            else
            {
                fileName = path + Util.md5(url) + ".png";
            }

            return fileName;
        }
    }
}

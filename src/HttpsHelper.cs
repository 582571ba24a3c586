using System;
using System.Collections;
using UnityEngine;

namespace LuaFramework.Network
{
    /// <summary>
    /// Posts a form and hands the answer to a callback: (0, text) on success, (1, error) on failure.
    /// The request runs as a coroutine on a small host object, so callers that are not
    /// MonoBehaviours can use it too.
    /// </summary>
    public class HttpsHelper
    {
        private class Host : MonoBehaviour
        {
        }

        private static Host host;

        /// <summary>
        /// The returned coroutine ends after the callback has run.
        /// </summary>
        public Coroutine HttpsRequest(string url, WWWForm form, Action<int, string> callback)
        {
            if (host == null)
            {
                GameObject go = new GameObject("HttpsHelper");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<Host>();
            }
            return host.StartCoroutine(Request(url, form, callback));
        }

        private IEnumerator Request(string url, WWWForm form, Action<int, string> callback)
        {
            WWW www = new WWW(url, form);
            yield return www;
            if (callback == null)
            {
                yield break;
            }
            if (www.error != null)
            {
                callback(1, www.error);
            }
            else
            {
                callback(0, www.text);
            }
        }
    }
}

/*
 * Gives each component type T one shared static instance: the getter looks in the scene first and
 * otherwise creates a new GameObject with T; Init runs for the stored instance from the getter or
 * Awake.
 */
using UnityEngine;

namespace Common
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = GameObject.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // AddComponent runs Awake at once, which stores instance and calls Init.
                        new GameObject("Singleton of " + typeof(T)).AddComponent<T>();
                    }
                    else
                    {
                        instance.Init();
                    }
                }
                return instance;
            }
        }

        protected void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
                Init();
            }
        }

        public virtual void Init()
        {
        }
    }
}

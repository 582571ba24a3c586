/*
 * Gives each MonoBehaviour subclass T one shared instance, found in the scene or created on a new
 * GameObject. AddComponent runs Awake at once, which sets instance and calls Init.
 */
using UnityEngine;
using DG.Tweening;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					new GameObject($"Singleton of {typeof(T)}")
						.AddComponent<T>();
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

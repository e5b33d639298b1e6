using UnityEngine;

/// <summary>
/// Base of the game-wide objects: Instance is the one T in the scene, else a new object holding a T,
/// kept across scene loads. A second T that wakes later (its scene loaded again) removes itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if(instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if(instance == null)
		{
			instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}
}

using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
///   such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// 
/// As a note, this is made as MonoBehaviour because we need Coroutines.
/// http://wiki.unity3d.com/index.php/Singleton
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Component
{
	private static T instance;

	protected Singleton() {}

	private static bool isQuitting = false;
	public static T Instance
	{
		get
		{
			// Once quitting has begun, returns null instead of creating an object during teardown.
			if(isQuitting) return null;

			// Outside play mode, any cached instance is destroyed and null is returned.
			if(!Application.isPlaying)
			{
				if(instance != null)
					DestroyImmediate(Singleton<T>.instance.gameObject);
				return null;
			}

			if(instance == null)
			{
				// Reuses a component already in the scene before creating one.
				instance = (T) FindObjectOfType(typeof(T));
			}

			if(instance == null)
			{
				var singleton = new GameObject("Singleton::" + typeof(T).ToString());
				instance = singleton.AddComponent<T>();
			}

			return instance;
		}
	}

	/// <summary>
	/// Checks for an instance without triggering the lookup or creation.
	/// </summary>
	public static bool Assigned { get { return instance != null; } }

	private void OnApplicationQuit()
	{
		isQuitting = true;
	}
}

using UnityEngine;

/// <summary>
/// One instance of T, kept across scenes: created on first use when no scene holds one; a
/// duplicate brought by loading a scene again destroys itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	static T kept;

	public static T Instance {
		get {
			if (kept == null)
				new GameObject (typeof(T).Name).AddComponent<T> ();
			return kept;
		}
	}

	public static T instance {
		get { return Instance; }
	}

	void Awake ()
	{
		if (kept != null && kept != this) {
			Destroy (gameObject);
			return;
		}
		kept = (T)this;
		DontDestroyOnLoad (gameObject);
		Init ();
	}

	protected virtual void Init ()
	{
	}
}

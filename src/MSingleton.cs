using UnityEngine;

/// <summary>
/// Scene singleton base: Instance is the live component of type T, set when it wakes, and null when there is none.
/// Subclasses declare their own Awake and call base.Awake() first.
/// </summary>
public class MSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	protected void Awake ()
	{
		Instance = this as T;
	}

	protected void OnDestroy ()
	{
		if ((object)Instance == (object)this)
			Instance = null;
	}
}

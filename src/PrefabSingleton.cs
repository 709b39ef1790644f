using UnityEngine;

/// <summary>
/// Called on a prefab, GetOrCreate gives the one live copy of it, made on first use.
/// </summary>
public class PrefabSingleton<T> : MonoBehaviour where T : PrefabSingleton<T> {
	static T instance;

	public T GetOrCreate() {
		if (instance == null) {
			instance = Instantiate((T)this);
		}
		return instance;
	}
}

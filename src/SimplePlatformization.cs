using UnityEngine;

/// <summary>
/// The texts and sprite names that UIPlatformize applies, set per platform; the running platform
/// stands in for the language.
/// </summary>
public class SimplePlatformization : MonoBehaviour, ILocalization {
	[System.Serializable]
	public class Entry {
		public RuntimePlatform platform;
		public string key;
		public string value;
	}

	public static SimplePlatformization instance;
	public Entry[] entries;

	public string currentLanguage {
		get { return Application.platform.ToString(); }
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The key itself where the running platform has no value for it.
	/// </summary>
	public string Get(string key) {
		foreach (Entry e in entries) {
			if (e.platform == Application.platform && e.key == key)
				return e.value;
		}
		return key;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Whether an object and each of its descendants is active, recorded to be set back later.
/// </summary>
[System.Serializable]
public class ActivationState {
	[SerializeField]
	List<GameObject> objects = new List<GameObject>();
	[SerializeField]
	List<bool> states = new List<bool>();

	public bool IsStored {
		get { return objects.Count > 0; }
	}

	public void Capture(GameObject root) {
		objects.Clear();
		states.Clear();
		Capture(root.transform);
	}

	void Capture(Transform t) {
		objects.Add(t.gameObject);
		states.Add(t.gameObject.activeSelf);
		for (int i = 0; i < t.childCount; i++) {
			Capture(t.GetChild(i));
		}
	}

	/// <summary>
	/// Objects destroyed since the capture are passed over.
	/// </summary>
	public void Restore() {
		for (int i = 0; i < objects.Count; i++) {
			if (objects[i] != null)
				objects[i].SetActive(states[i]);
		}
	}
}

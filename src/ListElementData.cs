/*
 * A serializable list entry: a thumbnail texture and a resource name that is empty by default.
 */
using UnityEngine;

[System.Serializable]
public class ListElementData {
	public Texture2D thumbnail;
	public string resourceName = string.Empty;
}

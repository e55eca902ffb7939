using UnityEngine;

/// <summary>
/// Has no behaviour of its own: Start and Update are both empty.
/// </summary>
public class SYNOLIN_UIPassThrough : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

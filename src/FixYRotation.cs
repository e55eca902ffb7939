using UnityEngine;

public class FixYRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Only the yaw is zeroed; pitch and roll are kept.
		Vector3 eulerRotation = transform.rotation.eulerAngles;
		eulerRotation.y = 0;
		transform.rotation = Quaternion.Euler(eulerRotation);
	}
}

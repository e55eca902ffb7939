using UnityEngine;

public class NotifyHelper : MonoBehaviour {
	public void Notify(string message) {
		Debug.Log("Notification: " + message);
	}
}

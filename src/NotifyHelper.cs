/*
 * Notify only writes the message, prefixed, to the Unity debug log.
 */
using UnityEngine;

public class NotifyHelper : Singleton<NotifyHelper> {
	public void Notify(string message) {
		Debug.Log("Notification: " + message);
	}
}

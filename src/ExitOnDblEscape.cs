/*
 * Each time a Level broadcasts OnLevelLoad, a coroutine starts that watches the key and quits the
 * application when it is pressed twice within waitTime seconds.
 */
using UnityEngine;
using System.Collections;
public class ExitOnDblEscape : MonoBehaviour {

	public float waitTime = 1f;

	KeyCode key = KeyCode.Escape;

	void OnLevelLoad () {
		StartCoroutine(WatchForSecondTime());
	}

	IEnumerator WatchForSecondTime () {


		// This skips the frame the coroutine started in.
		yield return null;

		bool dbl = false;
		float startTime = Time.time;

		for(;;) {

			if(Input.GetKeyDown(key)) {
				if(dbl == true) {
					if(Time.time - startTime < waitTime) {
						if (Application.platform == RuntimePlatform.MetroPlayerX86) {
							Debug.Log("Closing not supported on Windows Store Apps.");
						} else {
							Debug.Log("Closing Iterazer.");
							Application.Quit();
							if(AndroidUnityPlayer.CurrentActivity != null) {
								AndroidUnityPlayer.CurrentActivity.Call("finish");
						    }
						}
					} else {
						// A press that comes too late clears the flag, and the check below then
						// arms it again with the new time.
						dbl = false;
					} 
				}
				if(dbl==false) {
					dbl = true;
					startTime = Time.time;
				}
			}
			yield return null;
		}
	}
}

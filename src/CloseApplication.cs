/*
 * Quits the application on the frame Escape is pressed.
 */
using UnityEngine;

public class CloseApplication : MonoBehaviour 
{
	KeyCode key = KeyCode.Escape;

	void Update () 
	{
		if(Input.GetKeyDown(key))
		{
			Application.Quit();
		}
	}
}

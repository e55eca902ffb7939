/*
 * Loading and unloading a level switches its whole object tree on and off, and OnLevelLoad or
 * OnLevelUnload is broadcast to it while playing. A stored activation snapshot lets a reload bring
 * back the exact state that each child had before.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Level : MonoBehaviour {

	[SerializeField]
	private bool isLoaded = false;

	[SerializeField][HideInInspector]
	ActivationState state = new ActivationState();

	public bool IsLoaded {
		get { return isLoaded; }
		set { isLoaded = value; }
	}
	public void Unload() 
	{
		// The broadcast comes before deactivation, so the children are still active and receive
		// it.
		if(Application.isPlaying) BroadcastMessage("OnLevelUnload",  SendMessageOptions.DontRequireReceiver);
		if(this.IsLoaded) { state.Capture(gameObject); }
		gameObject.SetActiveRecursively(false);
		// Reactivating only the root keeps the Level object findable by FindObjectsOfType and able
		// to load again.
		gameObject.active = true;
		
		IsLoaded = false;
	}
	public void Load() { 
		if(state.IsStored) { state.Restore(); } 
		else { gameObject.SetActiveRecursively(true); }
		if(Application.isPlaying) BroadcastMessage("OnLevelLoad",  SendMessageOptions.DontRequireReceiver );
		IsLoaded = true;
	}



	void OnLevelLoad() { }
}

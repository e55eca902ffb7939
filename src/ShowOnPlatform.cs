/*
 * On Awake, sets the object active or inactive as chosen on one platform, and to the opposite on
 * others if asked.
 */
using UnityEngine;

public class ShowOnPlatform : MonoBehaviour 
{
	public RuntimePlatform platform;
	public bool setActiveTo;
	public bool doOppositeOtherwise;
	
	void Awake()
	{
		if(!enabled) return;
		if(Application.platform == platform)
			gameObject.SetActive(setActiveTo);
		else if(doOppositeOtherwise)
			gameObject.SetActive(!setActiveTo);
	}

	void Start () 
	{
	
	}
}

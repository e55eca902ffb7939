/*
 * Double-clicking removes the TransformationHolder in this object's children from the scene's
 * IFSHolder.
 */
using UnityEngine;

public class TransformationMenu : MonoBehaviour {
	
	IFSHolder holder{get{ return FindObjectOfType(typeof(IFSHolder)) as IFSHolder;}}
		
	void OnDoubleClick() {
		holder.RemoveTransformation(GetComponentInChildren<TransformationHolder>(), false);
	}
	
}

/*
 * At Start, builds one grid item per ListElementData; clicking an item tells the scene's IFSHolder
 * to use the matching resource under "abstracts/".
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollListManager : MonoBehaviour {
	public UIGrid uiGrid;
	public AbstractsListElement itemPrefab;
	public List<ListElementData> listElements;
		
	void Start() {
		LoadListElements();
	}
		
	private void LoadListElements() {
		foreach(ListElementData data in listElements) {
			GameObject item = NGUITools.AddChild(uiGrid.gameObject, itemPrefab.gameObject);				
			AbstractsListElement element = item.GetComponent<AbstractsListElement>();
			element.LoadData(data);
			element.OnClickEvent += ()=>{
				IFSHolder holder = FindObjectOfType(typeof(IFSHolder)) as IFSHolder;
				// Uses resourceName, or the thumbnail's name when resourceName is empty.
				string location = "abstracts/" + (element.data.resourceName==string.Empty?element.data.thumbnail.name:element.data.resourceName);
				holder.SetGenerationMethodFromResources(location);
			};
				
			element.transform.parent = uiGrid.transform;
			element.transform.localScale = Vector3.one;
			element.transform.localPosition = Vector3.zero;
			element.transform.localRotation = Quaternion.identity;
		}
		// Runs once after all children exist, so the grid lays them out together.
		uiGrid.Reposition();
	}
	
}

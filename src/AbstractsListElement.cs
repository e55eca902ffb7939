/*
 * Holds a list item's data and shows its thumbnail on the item's renderer.
 */
using UnityEngine;

public class AbstractsListElement : ListElement {
	public ListElementData data;
	public Renderer thumbnailRenderer;

	public void LoadData(ListElementData data) {
		this.data = data;
		thumbnailRenderer.material.mainTexture = data.thumbnail;
	}
}

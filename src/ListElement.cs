/*
 * OnClick raises OnClickEvent, an empty delegate by default, never null.
 */
using UnityEngine;

public abstract class ListElement : MonoBehaviour {
	public delegate void OnClickHandler();
	public OnClickHandler OnClickEvent = delegate() {};
	public virtual void OnClick() {
		OnClickEvent();
	}
}

/*
 * Holds a temporary group of elements and counts presses on it; when the last press ends, it hands
 * every child back to its own parent, deselects each and destroys itself.
 */
using UnityEngine;

public class GroupParent : MonoBehaviour {
    private int fingersOnGroup = 0;

    private void OnPress(bool pressed) {
        if (pressed) {
            fingersOnGroup++;
        } else {
            fingersOnGroup--;
            if (fingersOnGroup < 1) {
                // Iterates from the last child because each reparented child leaves the list and
                // shifts the indices after it.
                for (int i = transform.childCount - 1; i > -1; i--) {
                    Transform child = transform.GetChild(i);
                    child.parent = transform.parent;
                    child.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
                }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Counts as the last release, so disabling the group also lets its children go.
    /// </summary>
    private void OnDisable() {
        fingersOnGroup = 1;
        OnPress(false);
    }

    private void OnDrag(Vector2 drag) {
        GalleryElement.ReorderElements();
    }
}

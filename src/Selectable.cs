/*
 * Registers each enabled selectable in a shared static list and shows presses as border colour
 * changes. A press inside a group hands the touch to the group. A long, nearly still drag builds a
 * new group from the selectables clustered around this one by bounds distance, and the touch then
 * moves that group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Selectable : MonoBehaviour {
    public BorderScale borderScale;

    public static List<Selectable> selectables = new List<Selectable>();

    private void OnEnable() {
        selectables.Add(this);
    }

    private void OnDisable() {
        selectables.Remove(this);
    }

    private void OnPress(bool pressed) {
        OnSelect(pressed);
        CheckForGroup();
    }

    public void OnDrag(Vector2 distance) {
        var touch = MultitouchManager.Instance.CurrentTouch;
        // The touch has moved less than 10 while lasting more than 1, in MultitouchManager's own
        // measures.
        if (touch.movedDistance<10f && touch.movedTime>1f) {
            SelectGroup();
        }
    }

    public void OnSelect(bool selected) {
        borderScale.ChangeColor(selected);
    }

    private bool CheckForGroup() {
        var parent = transform.parent.GetComponent<GroupParent>();
        if (parent != null) {
            MultitouchManager.Instance.ChangeAssignedObject(parent.gameObject);
            return true;
        }
        return false;
    }

    private void SelectGroup() {
        if (CheckForGroup()) {
            return;
        }

        var group    = (GameObject) Instantiate(MultitouchManager.Instance.groupParent);
        var groupT   = group.transform;
        groupT.parent = transform.parent;

        List<Transform> compare = selectables.Select(input => input.transform).ToList();
        var clusters = new List<Transform>();
        // Clusterer gets every registered selectable's transform, this transform and
        // BoundsComparison, and fills clusters; this transform joins the group after the loop
        // either way.
        Clusterer<Transform>.AddEnvironment(compare, clusters, transform, this.BoundsComparison);

        foreach (Transform t in clusters) {
            t.parent = groupT;
            t.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }

        transform.parent = groupT;
        SolveableObject solveObject = group.GetComponent<SolveableObject>();
        solveObject.allowRotation = false;
        MultitouchManager.Instance.ChangeAssignedObject(group);
    }

    /// <summary>
    /// Measures the gap between collider bounds on x and z only, zero where they overlap, and links
    /// the two when the squared gap is under 6. Example: x ranges [0,2] and [3,5] with overlapping
    /// z give 1, linked; gaps of 2 on both axes give 8, not linked.
    /// </summary>
    private bool BoundsComparison(Transform a, Transform b) {
        Bounds boundsA = a.collider.bounds;
        Bounds boundsB = b.collider.bounds;
        float distanceBoundsX;
        if (boundsA.min.x < boundsB.min.x) {
            distanceBoundsX = boundsB.min.x - boundsA.max.x;
        } else {
            distanceBoundsX = boundsA.min.x - boundsB.max.x;
        }
        float distanceBoundsZ;
        if (boundsA.min.z < boundsB.min.z) {
            distanceBoundsZ = boundsB.min.z - boundsA.max.z;
        } else {
            distanceBoundsZ = boundsA.min.z - boundsB.max.z;
        }
        distanceBoundsX = distanceBoundsX > 0 ? distanceBoundsX : 0;
        distanceBoundsZ = distanceBoundsZ > 0 ? distanceBoundsZ : 0;

        float distanceSquare = distanceBoundsX*distanceBoundsX + distanceBoundsZ*distanceBoundsZ;
        return distanceSquare < 6f;
    }
}

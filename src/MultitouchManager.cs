/*
 * Each Update reads Unity's touches and tracks them by finger. A Began touch goes to the first
 * SolveableObject that hits it, moves forward 3D points to that object, and an end releases it,
 * possibly as a tap or double tap. Each touched object then gets DoUpdate once, and dragged ones
 * get OnDrag. Send sets CurrentTouch while a message is delivered, so receivers can call
 * ChangeAssignedObject to hand the touch on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the touches to the SolveableObjects they begin on and sends OnPress, OnDrag, OnClick and
/// OnDoubleClick to their game objects.
/// </summary>
public class MultitouchManager : MonoBehaviour {
    public class TouchInfo {
        public int fingerId;
        public float movedDistance;
        public float movedTime;
        public Vector2 startPosition;
        public float startTime;
        public Touch touch;
        public SolveableObject target;
    }

    /// <summary>
    /// Awake sets this, so the last manager to wake is the one stored.
    /// </summary>
    public static MultitouchManager Instance;

    public GameObject groupParent;
    /// <summary>
    /// Touch positions are in screen pixels, so taps must stay within 10 pixels and last under 0.5
    /// seconds.
    /// </summary>
    public float tapDistance = 10f;
    public float tapTime = 0.5f;
    public float doubleTapTime = 0.4f;

    /// <summary>
    /// Fingers whose press hit no object are never entered, so their later phases are ignored.
    /// </summary>
    private Dictionary<int, TouchInfo> touches = new Dictionary<int, TouchInfo>();
    private SolveableObject lastTapTarget;
    private float lastTapTime;
    private TouchInfo currentTouch;

    public TouchInfo CurrentTouch {
        get { return currentTouch; }
    }

    private void Awake() {
        Instance = this;
    }

    private void Update() {
        var held = new List<TouchInfo>();
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            TouchInfo info;
            touches.TryGetValue(touch.fingerId, out info);
            switch (touch.phase) {
            case TouchPhase.Began:
                // A finger that begins again while still tracked is released first, without
                // counting as a tap.
                if (info != null) {
                    Release(info, false);
                }
                Press(touch);
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                // A target can be null after ChangeAssignedObject to an object without a
                // SolveableObject; such a touch stays tracked but is passed over.
                if (info != null && info.target != null) {
                    Track(info, touch);
                    Vector3 point;
                    // When no point is found, the object keeps its last point, but OnDrag is still
                    // sent.
                    if (info.target.GetPoint(touch, out point)) {
                        info.target.SetTouch(new Touch3D(point, touch.fingerId));
                    }
                    held.Add(info);
                }
                break;
            // This covers Ended and Canceled, and only Ended can make a tap.
            default:
                if (info != null) {
                    Track(info, touch);
                    Release(info, touch.phase == TouchPhase.Ended);
                }
                break;
            }
        }

        // Each object once, after all its touches were handed on.
        var updated = new List<SolveableObject>();
        // Released fingers are already removed, so two fingers on one group update it once and a
        // just-released object is not updated here.
        foreach (TouchInfo info in touches.Values) {
            if (info.target != null && !updated.Contains(info.target)) {
                updated.Add(info.target);
                info.target.DoUpdate();
            }
        }

        foreach (TouchInfo info in held) {
            if (info.target != null) {
                Send(info, "OnDrag", info.touch.deltaPosition);
            }
        }
    }

    private void Press(Touch touch) {
        // The first object in list order that passes the hit test takes the touch, and null
        // entries are skipped.
        foreach (SolveableObject so in SolveableObject.list.ToArray()) {
            Vector3 point;
            if (so == null || !HitTest(so, touch, out point)) {
                continue;
            }
            var info = new TouchInfo();
            info.fingerId = touch.fingerId;
            info.startPosition = touch.position;
            info.startTime = Time.time;
            info.touch = touch;
            info.target = so;
            touches[touch.fingerId] = info;

            if (so.solver == null) {
                so.StartSolving();
            }
            so.SetTouch(new Touch3D(point, touch.fingerId));
            Send(info, "OnPress", true);
            return;
        }
    }

    /// <summary>
    /// HitTest with a ray cast takes any collider the ray meets, so the collider must belong to
    /// the object or its children.
    /// </summary>
    private bool HitTest(SolveableObject so, Touch touch, out Vector3 point) {
        if (!so.HitTest(touch, out point)) {
            return false;
        }
        if (!so.doRayCast) {
            return true;
        }
        RaycastHit hit;
        // When the ray meets no collider, the object's own hit test decides.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
            return true;
        }
        // For example, a ray that meets an element's box passes for the group only if the element
        // is a child of the group.
        return hit.transform.IsChildOf(so.transform);
    }

    private void Track(TouchInfo info, Touch touch) {
        info.touch = touch;
        // This is the straight distance from the start, so a finger that wanders and comes back
        // within 10 pixels still taps.
        info.movedDistance = (touch.position - info.startPosition).magnitude;
        info.movedTime = Time.time - info.startTime;
    }

    private void Release(TouchInfo info, bool mayTap) {
        touches.Remove(info.fingerId);
        SolveableObject so = info.target;
        if (so == null) {
            return;
        }
        so.RemoveTouch(info.fingerId);
        Send(info, "OnPress", false);

        if (mayTap && info.movedDistance < tapDistance && info.movedTime < tapTime) {
            Send(info, "OnClick", null);
            // Taps on one object at 1.0 s and 1.3 s give a double tap. Clearing the target makes a
            // third tap at 1.5 s start a new pair.
            if (lastTapTarget == so && Time.time - lastTapTime < doubleTapTime) {
                lastTapTarget = null;
                Send(info, "OnDoubleClick", null);
            } else {
                lastTapTarget = so;
                lastTapTime = Time.time;
            }
        }

        // An empty finger slot holds -1, so solving stops once neither slot holds a finger.
        if (so != null && so.fingerId1 == -1 && so.fingerId2 == -1) {
            so.StopSolving();
        }
    }

    private void Send(TouchInfo info, string message, object value) {
        if (info.target == null) {
            return;
        }
        // Restoring the previous touch keeps a Send made from inside a receiver from losing the
        // outer one.
        TouchInfo previous = currentTouch;
        currentTouch = info;
        info.target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        currentTouch = previous;
    }

    /// <summary>
    /// The current touch now belongs to go: the old object lets it go, the new one solves with it
    /// and gets OnPress(true). A touch being released stays where it is.
    /// </summary>
    public void ChangeAssignedObject(GameObject go) {
        TouchInfo info = currentTouch;
        TouchInfo live;
        // Release removes the finger before it sends OnPress(false) and OnClick, so calls from
        // those handlers find no live entry and return.
        if (info == null || !touches.TryGetValue(info.fingerId, out live) || live != info) {
            return;
        }
        SolveableObject so = go.GetComponent<SolveableObject>();
        SolveableObject old = info.target;
        if (so == old) {
            return;
        }
        if (old != null) {
            old.RemoveTouch(info.fingerId);
            if (old.fingerId1 == -1 && old.fingerId2 == -1) {
                old.StopSolving();
            }
        }

        info.target = so;
        // A game object without a SolveableObject leaves the touch tracked but without a target.
        if (so == null) {
            return;
        }
        if (so.solver == null) {
            so.StartSolving();
        }
        Vector3 point;
        // Without a point the new object is started and pressed but gets no touch until the next
        // move.
        if (so.GetPoint(info.touch, out point)) {
            so.SetTouch(new Touch3D(point, info.fingerId));
        }
        Send(info, "OnPress", true);
    }
}

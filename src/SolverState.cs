/*
 * Drives a Solver for one transform from up to two finger touches. Callers feed touches through
 * SetTouch and then call Update once per frame. Update copies the touches into the solver's
 * points, lets the SolveableObject solve, and then drops any touch that was not set again since
 * the previous Update. The constructor gives the same Solver to the object's SolveableObject,
 * which must be present.
 */
using UnityEngine;

public class SolverState
{

    public Transform transform;
    public Solver solver;
    SolveableObject _solveableObject;

    private Touch3D t1;
    private Touch3D t2;

    private int lastFingerId1;

    private int lastFingerId2 = -1;

    public SolverState(Transform t)
    {
        solver = new Solver(t);
        transform = t;
        _solveableObject = transform.GetComponent<SolveableObject>();
        // Setting the solver also passes it the normalized axis and rebuilds the object's plane at
        // its current position.
        _solveableObject.solver = solver;
    }

    public SolveableObject solveableObject
    {
        get
        {
            return _solveableObject;
        }
    }

    /// <summary>
    /// SolveableObject.Solve overwrites both allow flags from its own fields before solving, so
    /// values set here are replaced on the next Update.
    /// </summary>
    public bool AllowScale
    {
        get
        {
            return solver.AllowScale;
        }
        set
        {
            solver.AllowScale = value;
        }
    }

    public bool AllowRotation
    {
        get
        {
            return solver.AllowRotation;
        }
        set
        {
            solver.AllowRotation = value;
        }
    }

    /// <summary>
    /// The first finger fills t2 and a second finger fills t1. Once both slots are taken, further
    /// fingers are ignored. A finger that is already known only has its position updated, which
    /// also marks it as set.
    /// </summary>
    public void SetTouch(Touch3D newTouch)
    {
        if (newTouch == null)
        {
            return;
        }

        if (t1 != null)
        {
            if (newTouch.fingerId == t1.fingerId)
            {
                t1.position = newTouch.position;
            }
            else 
            if (t2 == null)
            {
                t2 = newTouch;
            }
            else
            if (t2.fingerId == newTouch.fingerId)
            {
                t2.position = newTouch.position;
            }
            else
            {
            }
        }
        else 
        if (t2 != null) 
        {
            if (t2.fingerId == newTouch.fingerId)
            {
                t2.position = newTouch.position;
            }
            else 
            {
                t1 = newTouch;
            }
        }
        else
        {
            t2 = newTouch;
        }
    }

    public void RemoveTouch(int fingerId)
    {
        if (t1 != null && t1.fingerId == fingerId)
        {
            t1 = null;
        }
        if (t2 != null && t2.fingerId == fingerId)
        {
            t2 = null;
        }
    }

    public int fingerId1
    {
        get
        {
            if (t1 == null)
            {
                return -1;
            }
            return t1.fingerId;
        }
    }

    public int fingerId2
    {
        get
        {
            if (t2 == null)
            {
                return -1;
            }
            return t2.fingerId;
        }
    }

    public void Update()
    {
        // isDown follows whether a slot holds a touch, and the solver uses it to choose between
        // one-finger and two-finger handling.
        solver.p1.isDown = t1 != null;
        solver.p2.isDown = t2 != null;

        if (t1 != null)
        {
            solver.p1.point = t1.position;
        }
        if (t2 != null)
        {
            solver.p2.point = t2.position;
        }
        // A different finger in a slot must not be measured against the previous finger's last
        // point. Clearing wasDown makes the solver record the new point as a fresh press. A slot
        // that has become empty (-1) does not count as a new finger.
        if (lastFingerId1 != fingerId1 && fingerId1 != -1)
        {
            //new finger 1 => last is not correct!
            solver.p1.wasDown = false;
        }

        if (lastFingerId2 != fingerId2 && fingerId2 != -1)
        {
            //new finger 2 => last is not correct!
            solver.p2.wasDown = false;
        }

        solveableObject.Solve();

        // A touch not set again since the last Update is dropped. Otherwise wasSet is cleared, so
        // the touch must be set again before the next Update to survive.
        if (t1 != null)
        {
            if (!t1.wasSet)
            {
                t1 = null;
            }
            else
            {
                t1.wasSet = false;
            }
        }
        if (t2 != null)
        {
            if (!t2.wasSet)
            {
                t2 = null;
            }
            else
            {
                t2.wasSet = false;
            }
        }

        // These are recorded after the drops, so a slot emptied this frame is stored as -1.
        lastFingerId1 = fingerId1;
        lastFingerId2 = fingerId2;
  
    }

    /// <summary>
    /// True when no held touch has been refreshed since the last Update.
    /// </summary>
    public bool Clean()
    {
        return (t1 == null || !t1.wasSet) && (t2 == null || !t2.wasSet);
    }

    public override string ToString()
    {
        return (t1 != null ? t1.ToString() : "X") + ", " + (t2 != null ? t2.ToString() : "X");
    }
}

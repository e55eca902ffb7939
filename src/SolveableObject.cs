using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch-driven object. Enabled instances sit in the static list sorted by descending sortOrder, so
/// iterating the list visits higher priority first.
/// </summary>
public class SolveableObject : MonoBehaviour
{
    public bool doRayCast;
    public Vector3 axis = Vector3.up;
    public bool doPlaneCast = true;
    public bool isInfinite;
    /// <summary>
    /// Indiciates, if the object is reversed, which means the SolveableObject's parent
    /// will be the parent of the transform and the transform will NOT transformed onto the 
    /// SolveableObject's parent, it will be transformed onto the parent of the transform.
    /// This method is used, if a SolveableObject has another SolveableObject (or an transform)
    /// as parent.
    /// </summary>
    public bool isReversed;
    public Transform reverseTransform;
    private Transform originalParent;
    public bool allowRotation = true;
    public bool allowScale = true;
    public int sortOrder;

    private Plane plane;
    private Solver _solver;
    private Touch3D t1;
    private Touch3D t2;

    private int lastFingerId1;
    private int lastFingerId2 = -1;

    public static List<SolveableObject> list = new List<SolveableObject>();

    /// <summary>
    /// Returns the transform of the parent. It is used, if the objects
    /// parent isn't the transform the vector 'axis' should be related to.
    /// </summary>
    /// <returns>The transform.</returns>
    public Transform GetTransform()
    {
        return transform;
    }


    public Solver solver
    {
        get
        {
            return _solver;
        }
        // The value must not be null. The setter pushes the normalized axis into the solver and
        // rebuilds the plane at the current position. StopSolving clears the field directly
        // instead of going through here.
        set
        {
            _solver = value;
            _solver.SetAxis(axis.normalized);

            plane = new Plane(axis, transform.position);
        }
    }

    void Awake()
    {
        // The plane is only built here and in the solver setter, so it does not follow later
        // movement of the object.
        plane = new Plane(axis, transform.position);
    }

    /// <summary>
    /// Gets the point inside an infinite plane or the object itself (if hit)
    /// If Intersection happens, point is on the intersection point.
    /// If there is no intersection, point = Vector3.zero.
    /// </summary>
    /// <returns><c>true</c>, if there an intersection with the object happens, 
    /// <c>false</c> if there is no intersection.</returns>
    /// <param name="touch">Touch.</param>
    /// <param name="point">Point.</param>
    public virtual bool GetPoint(Touch touch, out Vector3 point)
    {
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        RaycastHit hit;

        if (doRayCast && Physics.Raycast(ray, out hit))
        {
            point = hit.point;
            return true;
        }

        // Unlike HitTest, a plane hit counts here regardless of isInfinite, and no bounds check is
        // made.
        float distance;
        if (doPlaneCast && plane.Raycast(ray, out distance))
        {
            point = ray.GetPoint(distance);
            return true;
        }

        point = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Determines whether the object was hit with the specified touch and gets the point.
    /// </summary>
    /// <returns><c>true</c> if the object was hit with the specified touch; otherwise, <c>false</c>.</returns>
    /// <param name="touch">Touch.</param>
    /// <param name="point">Point.</param>
    public virtual bool HitTest(Touch touch, out Vector3 point)
    {
        point = Vector3.zero;
        if (!doRayCast && !doPlaneCast)
        {
            return false;
        }
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        RaycastHit hit;

        if (doRayCast && Physics.Raycast(ray, out hit))
        {
            point = hit.point;
            return true;
        }

        float distance;
        // Plane hits only count when the object is infinite, and then only inside CheckForBounds.
        if (doPlaneCast && isInfinite && plane.Raycast(ray, out distance))
        {
            point = ray.GetPoint(distance);

            if (CheckForBounds(point))
            {
				return true;
			}

            return false;
        }
        return false;
    }

    /// <summary>
    /// Checks if the given point is inside the boundaries of the object.
    ///
    /// This function could be used for generating infinite (one or two axis) objects.
    /// Can be overrided by subclasses.
    /// </summary>
    /// <returns><c>true</c>, if for bounds was checked, <c>false</c> otherwise.</returns>
    /// <param name="point">Point.</param>
    public virtual bool CheckForBounds(Vector3 point)
    {
        return true;
    }

    /// <summary>
    /// Solve this instance.
    /// </summary>
    public virtual void Solve()
    {
        // The parent is recorded before solving so it can be restored after the temporary
        // reparenting below.
        if (isReversed && reverseTransform != null)
        {
            originalParent = reverseTransform.parent;
        }

        // The serialized flags are copied in on every solve, overriding anything set through
        // AllowScale or AllowRotation.
        solver.AllowRotation = allowRotation;
        solver.AllowScale = allowScale;
        solver.Solve();

        if (isReversed && reverseTransform != null)
        {
            // As a child of this transform, reverseTransform is carried along when GetTemp resets
            // this transform to its stored pose.
            reverseTransform.parent = transform;

            solver.GetTemp();

            reverseTransform.parent = originalParent;
        }
    }

    /// <summary>
    /// Adds this instance to a global list.
    /// </summary>
    void OnEnable()
    {
        list.Add(this);
        list.Sort(delegate(SolveableObject x, SolveableObject y)
        {
            // Descending order, so sortOrder 5 comes before 2.
            return y.sortOrder - x.sortOrder;
        } );
    }

    /// <summary>
    /// Removes this instance from a global list.
    /// </summary>
    void OnDisable()
    {
        list.Remove(this);
    }

    public void StartSolving()
    {
        solver = new Solver(transform);      
    }

    public void StopSolving()
    {
        _solver = null;
    }

    /// <summary>
    /// This throws until StartSolving or the solver setter has supplied a solver.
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
    /// At most two touches are kept, matched by fingerId. The first touch goes into slot 2 and a
    /// later different finger into the free slot. A third finger is ignored while both slots are
    /// held.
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

    /// <summary>
    /// -1 means the slot is empty.
    /// </summary>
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

    public void DoUpdate()
    {
        if (solver == null)
        {
            return;
        }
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
        // A different finger in a slot must not be treated as continuing the previous one, or the
        // solver would jump from the old finger's last point.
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

        Solve();

        // Touches not refreshed through SetTouch since the last update are dropped, and refreshed
        // ones are re-armed for the next round.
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

        // Remembered so the next update can tell a new finger from a held one.
        lastFingerId1 = fingerId1;
        lastFingerId2 = fingerId2;   
    }

    /// <summary>
    /// True when no held touch has been refreshed since the last update.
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

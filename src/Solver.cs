using UnityEngine;


/// <summary>
/// Solver is a class, which solves object transformation using touch points.
/// </summary>
public class Solver
{
    /// <summary>
    /// Per-finger state, where last is the point at which the current gesture began rather than the
    /// previous frame's point.
    /// </summary>
    public struct TouchPoint
    {
        public Vector3 last;
        public bool wasDown;
        public bool isDown;
        public Vector3 point;
        public void setUp(Vector3 p)
        {
            isDown = false;
            point = p;
        }
        public void setDown()
        {
            isDown = true;
            last = point;
        }
    }

    public static float minimalSqrDistance = 0.01f;

    /// <summary>
    /// These are fields, not properties, so callers can assign p1.isDown and similar members in
    /// place on the struct.
    /// </summary>
    public TouchPoint p1, p2; //public, since solver needs to know if p1 or p2 is down
    private Vector3 tempPosition;
    private Quaternion tempRotation;
    private Vector3 tempScale;

    private Transform transform;
    private Vector3 axis = Vector3.up;
    private bool allowScale = true;
    private bool allowRotation = true;

    //Constructors
    ////////////////////////////////

    /// <summary>
    /// Initializes a new instance of the <see cref="Solver"/> class with no
    /// touch points. 
    ///  </summary>
    /// <param name="t">The object which will be transformed with the solver.</param>
    public Solver(Transform t)
    {
        p1 = new TouchPoint();
        p2 = new TouchPoint();

        SetTransform(t);

        SetTemp();
    }


    //Properties
    /////////////////////////////

    public bool AllowScale
    {
        get
        {
            return allowScale;
        }
        set
        {
            allowScale = value;
        }
    }

    public bool AllowRotation
    {
        get
        {
            return allowRotation;
        }
        set
        {
            allowRotation = value;
        }
    }

    //Methods
    /////////////////////////////


    public void SetTemp()
    {
        tempPosition = transform.position;
        tempRotation = transform.rotation;
        if (p1.isDown && p2.isDown)
        {
            tempScale = transform.localScale;
        }
    }

    /// <summary>
    /// Resets to the stored pose, so each Solve applies the total change since the gesture began
    /// instead of stacking per-frame changes.
    /// </summary>
    public void GetTemp()
    {
        if (transform != null)
        {
            transform.position = tempPosition;
            transform.rotation = tempRotation;
            if (p1.isDown && p2.isDown)
            {
                transform.localScale = tempScale;
            }
        }
    }

    /// <summary>
    /// Switching target releases both points and clears wasDown, so the next Solve starts a fresh
    /// gesture from the new pose.
    /// </summary>
    public void SetTransform(Transform t)
    {
        if (t != this.transform)
        {
            p1.setUp(p1.point);
            p2.setUp(p2.point);
            transform = t;
            SetTemp();
            p1.wasDown = false;
            p2.wasDown = false;
        }
    }

    /// <summary>
    /// Dir the specified v1 and v2.
    /// </summary>
    /// <returns>true, iff v1 and v2 are not pointing in similar directions</returns>
    /// <param name="v1">V1.</param>
    /// <param name="v2">V2.</param>
    private bool Dir(Vector3 v1, Vector3 v2)
    {
        // Used to give a sign to the unsigned angle from Vector3.Angle.
        return Vector3.Dot(v1, v2) <= 0;
    }

    public void SetAxis(Vector3 a)
    {
        // The axis is left alone while two fingers are down, so it cannot change mid-rotation.
        if (!p1.isDown || !p2.isDown)
        {
            axis = a;
        }
    }

    public Vector3 GetAxis()
    {
        return axis;
    }

    /// <summary>
    /// Moves the object according to the saved touch points. Using one point 
    /// acts like a stationary point, using two points allows rotation and scale along
    /// the two points.
    /// </summary>
    public void Solve()
    {
        Vector3 translate = Vector3.zero;
        float scale = 1.0f;
		
        if (p1.isDown && p2.isDown)
        {
            // Guards the division by the current finger distance below. It returns before wasDown
            // is updated, so the state stays as it was.
            if ((p1.point - p2.point).sqrMagnitude < Solver.minimalSqrDistance)
            {
                return; //nothing changes if the projections are too close
            }
        }

        //translation
        if (p1.isDown && !p2.isDown) //p1 is down p2 isn't
        {
            // Going from two fingers to one re-anchors on the remaining finger so the object does
            // not jump.
            if (p2.wasDown) //p1 points were taken to early
            {
                p1.setDown();
                SetTemp();
            }

            if (p1.wasDown) //p1 was down correctly
            {
                GetTemp();
                translate = p1.point - p1.last;
                transform.Translate(translate, Space.World);
            }
            else //p1 wasn't down, but is at the moment
            {
                p1.setDown();
                SetTemp();
            }

            p1.wasDown = true; //p1 was down correctly
        }
        else if (!p1.isDown && p2.isDown) //p2 is down, p1 isn't
        {
            if (p1.wasDown) //p2 points were taken to early
            {
                p2.setDown();
                SetTemp();
            }

            if (p2.wasDown) //p2 was down correctly
            {
                translate = p2.point - p2.last;

            }
            else //p2 wasn't down, but is at the moment
            {
                p2.setDown();
                SetTemp();
            }

            // This also runs when p2 has just come down, with translate still zero, which simply
            // resets to the stored pose.
            GetTemp();
            transform.Translate(translate, Space.World);
        }
        else if (p1.isDown && p2.isDown)
        {
            if (!p1.wasDown || !p2.wasDown)
            {
                p1.setDown();
                p2.setDown();
                SetTemp();
            }

            if (p2.wasDown)
            {
                GetTemp();
                Vector3 lastPoints = p2.last - p1.last;
                Vector3 curPoints = p2.point - p1.point;

                Vector3 cross = Vector3.Cross(lastPoints, curPoints);

                // Vector3.Angle gives 0 to 180, and the sign comes from whether the cross product
                // agrees with the axis.
                float angle = Vector3.Angle(lastPoints, curPoints);
                angle = Mathf.Abs(angle);

                if (Dir(cross, axis))
                {
                    angle = -angle;
                }


                // For example, fingers moving from 2 apart to 4 apart give scale 0.5, and dividing
                // localScale by that doubles the object. Without scaling it stays 1.
                if (allowScale)
                    scale = lastPoints.magnitude / curPoints.magnitude; //how far are the two touch points in the last update segment away?

                // Keeps the point under p1 in place: with tempPosition at the origin, p1.last at
                // (1,0,0) and scale 0.5, the object moves to p1.point minus (2,0,0).
                translate = p1.point - (p1.last - tempPosition) / scale - tempPosition; //push with stationary point

                if (allowScale)
                {
                    transform.localScale /= scale; //scale transformation
                }

                transform.Translate(translate, Space.World); //translate transformation
                if (allowRotation)
                {
                    transform.RotateAround(p1.point, axis, angle); //rotate transformation
                }
				
                p1.wasDown = true;
                p2.wasDown = true;

            }

            if (p2.isDown && !p1.isDown)
            {
                if (p1.wasDown)
                {
                    p2.setDown();
                    SetTemp();
                }
                translate = p2.point - p2.last;
                transform.Translate(translate, Space.World);
            }


        }
        else
        {
            // With no finger down, the stored pose follows the object, so the next gesture starts
            // from where it is.
            SetTemp();
        }

        // The current state becomes the previous state for the next call.
        p1.wasDown = p1.isDown;
        p2.wasDown = p2.isDown;
    }
}

/*
 * Tests whether a touch point lies inside a parallelogram: the corners of the unit square are
 * mapped through a transformation taken from a child component, and the point's x and z are
 * checked against that outline.
 */
using System.Collections.Generic;
using UnityEngine;

public class SolveableParallelogram : SolveableObject
{
    private Transformation t;
    private Transformation transformation
    {
        get
        {
            // The transformation is looked up once and then cached. If no holder is found, the
            // lookup is tried again on every access.
            if (t == null)
            {
                TransformationHolder holder = GetComponentInChildren<TransformationHolder>();
                if (holder != null)
                {
                    t = holder.transformation;
                }
            }
            return t;
        }
    }

    public override bool CheckForBounds(Vector3 point)
    {
        List<Vector2> parallelogram = new List<Vector2>();

        // The corners go in order around the square, (0,0), (1,0), (1,1), (0,1), so consecutive
        // entries form the parallelogram's edges rather than its diagonals.
        parallelogram.Add(transformation.ApplyToPoint(new Vector2(0, 0)));
        parallelogram.Add(transformation.ApplyToPoint(new Vector2(1, 0)));
        parallelogram.Add(transformation.ApplyToPoint(new Vector2(1, 1)));
        parallelogram.Add(transformation.ApplyToPoint(new Vector2(0, 1)));

        // The point's y is dropped, so the test works in the ground plane and ignores height.
        return Geometry.PointInPolygon(parallelogram, new Vector2(point.x, point.z));
    }
}

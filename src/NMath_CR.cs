/*
 * Catmull-Rom smoothing of a drawn stroke. Stack_DrawDots takes the pointer positions of one
 * stroke (kind 0 start, 2 moved, 1 end) and returns true when new curve points are ready in Curve,
 * one row {x, y, scale, opacity} each, at most 0.1 apart. The segment between two pointer
 * positions is drawn once the position after it is known; the end draws the rest, so the last row
 * is the end point.
 */
using System.Collections.Generic;
using UnityEngine;

public class NMath_CR
{
    // rows new since the previous true return: {x, y, scale, opacity}
    public float[,] Curve = new float[0, 4];

    const float Step = 0.1f;       // largest gap between two rows
    const float MinMove = 0.01f;   // a shorter move adds no control point

    List<Vector3> points = new List<Vector3>();
    int nextSegment;               // first segment (points[i] to points[i+1]) not drawn yet

    public bool Stack_DrawDots(Vector3 p, int kind)
    {
        if (kind == 0 || points.Count == 0)
        {
            points.Clear();
            points.Add(p);
            nextSegment = 0;
        }
        else if (Vector3.Distance(p, points[points.Count - 1]) >= MinMove)
        {
            points.Add(p);
        }
        else if (kind == 1)
        {
            // the stroke ends exactly at p
            points[points.Count - 1] = p;
        }

        List<Vector3> rows = new List<Vector3>();
        int last = points.Count - 1;

        if (kind == 1)
        {
            if (nextSegment == 0)
                rows.Add(points[0]);
            for (; nextSegment < last; nextSegment++)
                Sample(nextSegment, rows);
            if (rows.Count == 0)
                rows.Add(points[last]);
        }
        else if (kind == 2 && last >= 2)
        {
            if (nextSegment == 0)
                rows.Add(points[0]);
            // a segment needs the point after it
            for (; nextSegment < last - 1; nextSegment++)
                Sample(nextSegment, rows);
        }

        Curve = new float[rows.Count, 4];
        for (int i = 0; i < rows.Count; i++)
        {
            Curve[i, 0] = rows[i].x;
            Curve[i, 1] = rows[i].y;
            Curve[i, 2] = 1f;
            Curve[i, 3] = 1f;
        }
        return rows.Count > 0;
    }

    // Adds the points of segment i after its start. The step count comes from the segment's
    // length and grows until no gap exceeds Step.
    void Sample(int i, List<Vector3> rows)
    {
        Vector3 p0 = points[i > 0 ? i - 1 : i];
        Vector3 p1 = points[i];
        Vector3 p2 = points[i + 1];
        Vector3 p3 = points[i + 2 < points.Count ? i + 2 : i + 1];

        float length = 0f;
        Vector3 prev = p1;
        for (int k = 1; k <= 16; k++)
        {
            Vector3 q = CatmullRom(p0, p1, p2, p3, k / 16f);
            length += Vector3.Distance(prev, q);
            prev = q;
        }

        int n = (int)(length / (Step * 0.9f)) + 1;
        List<Vector3> seg = new List<Vector3>();
        bool bFine = false;
        while (!bFine)
        {
            seg.Clear();
            bFine = true;
            prev = p1;
            for (int k = 1; k <= n; k++)
            {
                Vector3 q = (k == n) ? p2 : CatmullRom(p0, p1, p2, p3, (float)k / n);
                if (Vector3.Distance(prev, q) > Step)
                    bFine = false;
                seg.Add(q);
                prev = q;
            }
            n += n / 4 + 1;
        }
        rows.AddRange(seg);
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, t),
                           CatmullRom(p0.y, p1.y, p2.y, p3.y, t),
                           CatmullRom(p0.z, p1.z, p2.z, p3.z, t));
    }

    static float CatmullRom(float a, float b, float c, float d, float t)
    {
        return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t * t
                       + (3f * b - a - 3f * c + d) * t * t * t);
    }
}

using System.Collections.Generic;
using Renmevik.Math;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Hit tests of outlines against a rectangle.
    /// </summary>
    internal static class Geometry
    {
        /// <summary>
        /// True when rect meets the outline through points (closed: back to the first point),
        /// or, for a filled closed outline, when rect's center lies inside it.
        /// </summary>
        public static bool HitOutline(IList<Vector2> points, bool closed, bool filled, Rect2 rect)
        {
            if (!rect.IsValid || points.Count == 0)
            {
                return false;
            }

            if (rect.Contains(points[0]))
            {
                return true;
            }

            int segmentCount = closed ? points.Count : points.Count - 1;
            for (int i = 0; i < segmentCount; i++)
            {
                if (SegmentHits(points[i], points[(i + 1) % points.Count], rect))
                {
                    return true;
                }
            }

            return filled && closed && Contains(points, rect.Center);
        }

        public static bool Intersects(Rect2 a, Rect2 b)
        {
            return Rect2.Intersection(a, b).IsValid;
        }

        /// <summary>
        /// Clips the segment a-b to the rectangle (Liang-Barsky): it hits when something is left.
        /// </summary>
        private static bool SegmentHits(Vector2 a, Vector2 b, Rect2 rect)
        {
            double t0 = 0;
            double t1 = 1;
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return Clip(-dx, a.X - rect.P00.X, ref t0, ref t1)
                && Clip(dx, rect.P11.X - a.X, ref t0, ref t1)
                && Clip(-dy, a.Y - rect.P00.Y, ref t0, ref t1)
                && Clip(dy, rect.P11.Y - a.Y, ref t0, ref t1);
        }

        private static bool Clip(double p, double q, ref double t0, ref double t1)
        {
            if (p == 0)
            {
                return q >= 0;
            }

            double t = q / p;
            if (p < 0)
            {
                if (t > t1)
                {
                    return false;
                }

                if (t > t0)
                {
                    t0 = t;
                }
            }
            else
            {
                if (t < t0)
                {
                    return false;
                }

                if (t < t1)
                {
                    t1 = t;
                }
            }

            return true;
        }

        private static bool Contains(IList<Vector2> polygon, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                Vector2 a = polygon[i];
                Vector2 b = polygon[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }

            return inside;
        }
    }
}

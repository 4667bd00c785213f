using System.Collections.Generic;

namespace Renmevik.Math.Algo
{
    /// <summary>
    /// Turns the raw points of a hand-drawn stroke into an even, smooth polyline: too close points
    /// are dropped, too long segments are split, then every inner point is averaged with its
    /// neighbours. Each step reads a source list and appends to a destination list.
    /// </summary>
    public class PolylineSmoother
    {
        /// <summary>
        /// Keeps the first point and every point at least minLength away from the last kept one.
        /// The last source point is always kept, replacing a last kept point that lies too close.
        /// </summary>
        public void ApplyMinSegmentLengthConstraint(List<Vector2> source, List<Vector2> destination, double minLength)
        {
            for (int i = 0; i < source.Count; i++)
            {
                bool isLast = i == source.Count - 1;
                if (destination.Count == 0 || (source[i] - destination[destination.Count - 1]).Length() >= minLength)
                {
                    destination.Add(source[i]);
                }
                else if (isLast)
                {
                    if (destination.Count > 1)
                    {
                        destination[destination.Count - 1] = source[i];
                    }
                    else
                    {
                        destination.Add(source[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Splits every segment longer than maxLength into equal parts no longer than maxLength.
        /// A maxLength of zero or less leaves the points as they are.
        /// </summary>
        public void ApplyMaxSegmentLengthConstraint(List<Vector2> source, List<Vector2> destination, double maxLength)
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (i > 0 && maxLength > 0)
                {
                    Vector2 d = source[i] - source[i - 1];
                    int parts = (int)System.Math.Ceiling(d.Length() / maxLength);
                    for (int j = 1; j < parts; j++)
                    {
                        destination.Add(source[i - 1] + d * ((double)j / parts));
                    }
                }

                destination.Add(source[i]);
            }
        }

        /// <summary>
        /// Replaces each inner point p[i] by (p[i-1] + 2 p[i] + p[i+1]) / 4. The end points stay
        /// where they are when keepEndPoints is true, else they are pulled towards their neighbour
        /// in the same way.
        /// </summary>
        public void Smooth(List<Vector2> source, List<Vector2> destination, bool keepEndPoints)
        {
            int count = source.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 previous = source[i > 0 ? i - 1 : i];
                Vector2 next = source[i < count - 1 ? i + 1 : i];
                bool isEndPoint = i == 0 || i == count - 1;
                destination.Add(isEndPoint && keepEndPoints ? source[i] : (previous + source[i] * 2 + next) * 0.25);
            }
        }
    }
}

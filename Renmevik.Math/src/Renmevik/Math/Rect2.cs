namespace Renmevik.Math
{
    /// <summary>
    /// An axis-aligned rectangle stored by its corners P00 (smallest X and Y) and P11 (largest X
    /// and Y); P01 and P10 are the two other corners. It is valid when both stored corners are;
    /// the default value and Invalid() are invalid.
    /// </summary>
    public struct Rect2
    {
        /// <summary>
        /// An empty rectangle at the origin when valid is true, else an invalid rectangle.
        /// </summary>
        public Rect2(bool valid)
            : this()
        {
            if (valid)
            {
                P00 = new Vector2(0, 0);
                P11 = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// The rectangle spanned by two opposite corners given in any order.
        /// </summary>
        public Rect2(Vector2 p0, Vector2 p1)
            : this()
        {
            bool isValid = p0.IsValid && p1.IsValid;
            P00 = new Vector2(System.Math.Min(p0.X, p1.X), System.Math.Min(p0.Y, p1.Y)) { IsValid = isValid };
            P11 = new Vector2(System.Math.Max(p0.X, p1.X), System.Math.Max(p0.Y, p1.Y)) { IsValid = isValid };
        }

        public Rect2(double x, double y, double width, double height)
            : this(new Vector2(x, y), new Vector2(x + width, y + height))
        {
        }

        public Vector2 P00 { get; set; }

        public Vector2 P11 { get; set; }

        public Vector2 P01
        {
            get { return new Vector2(P00.X, P11.Y) { IsValid = IsValid }; }
        }

        public Vector2 P10
        {
            get { return new Vector2(P11.X, P00.Y) { IsValid = IsValid }; }
        }

        /// <summary>
        /// Corner 0 is P00, corner 1 is P11.
        /// </summary>
        public Vector2 this[int index]
        {
            get { return index == 0 ? P00 : index == 1 ? P11 : throw new System.IndexOutOfRangeException(); }
            set
            {
                if (index == 0)
                {
                    P00 = value;
                }
                else if (index == 1)
                {
                    P11 = value;
                }
                else
                {
                    throw new System.IndexOutOfRangeException();
                }
            }
        }

        public bool IsValid
        {
            get { return P00.IsValid && P11.IsValid; }
        }

        public double Width
        {
            get { return P11.X - P00.X; }
        }

        public double Height
        {
            get { return P11.Y - P00.Y; }
        }

        public Vector2 Center
        {
            get { return (P00 + P11) * 0.5; }
        }

        public static Rect2 Invalid()
        {
            return new Rect2(false);
        }

        /// <summary>
        /// The common part of two rectangles, invalid when they do not meet or one is invalid.
        /// </summary>
        public static Rect2 Intersection(Rect2 a, Rect2 b)
        {
            if (!a.IsValid || !b.IsValid)
            {
                return Invalid();
            }

            Vector2 p00 = new Vector2(System.Math.Max(a.P00.X, b.P00.X), System.Math.Max(a.P00.Y, b.P00.Y));
            Vector2 p11 = new Vector2(System.Math.Min(a.P11.X, b.P11.X), System.Math.Min(a.P11.Y, b.P11.Y));
            if (p00.X > p11.X || p00.Y > p11.Y)
            {
                return Invalid();
            }

            return new Rect2 { P00 = p00, P11 = p11 };
        }

        /// <summary>
        /// This rectangle scaled about center by scaleX and scaleY.
        /// </summary>
        public Rect2 Scale(Vector2 center, double scaleX, double scaleY)
        {
            Vector2 p00 = P00 - center;
            Vector2 p11 = P11 - center;
            p00.X *= scaleX;
            p00.Y *= scaleY;
            p11.X *= scaleX;
            p11.Y *= scaleY;
            return new Rect2(center + p00, center + p11);
        }

        public Rect2 Shift(Vector2 offset)
        {
            return new Rect2 { P00 = P00 + offset, P11 = P11 + offset };
        }

        /// <summary>
        /// True when p lies inside the rectangle or on its border.
        /// </summary>
        public bool Contains(Vector2 p)
        {
            return IsValid && p.IsValid && p.X >= P00.X && p.X <= P11.X && p.Y >= P00.Y && p.Y <= P11.Y;
        }

        public static bool operator ==(Rect2 a, Rect2 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Rect2 a, Rect2 b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Rect2))
            {
                return false;
            }

            Rect2 other = (Rect2)obj;
            if (!IsValid || !other.IsValid)
            {
                return IsValid == other.IsValid;
            }

            return P00.X == other.P00.X && P00.Y == other.P00.Y && P11.X == other.P11.X && P11.Y == other.P11.Y;
        }

        public override int GetHashCode()
        {
            return IsValid ? P00.X.GetHashCode() ^ (P00.Y.GetHashCode() * 7) ^ (P11.X.GetHashCode() * 13) ^ (P11.Y.GetHashCode() * 31) : 0;
        }
    }
}

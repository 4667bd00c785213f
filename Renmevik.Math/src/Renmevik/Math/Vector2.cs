namespace Renmevik.Math
{
    /// <summary>
    /// A point or a vector of the plane, in model or view coordinates. The default value is
    /// invalid ("no point"); a vector built from coordinates is valid, and the result of an
    /// operation is valid only when all its operands are.
    /// </summary>
    public struct Vector2
    {
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
            IsValid = true;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public bool IsValid { get; set; }

        public static Vector2 Invalid()
        {
            return new Vector2();
        }

        public double Length()
        {
            return System.Math.Sqrt(X * X + Y * Y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return Make(a.X + b.X, a.Y + b.Y, a.IsValid && b.IsValid);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return Make(a.X - b.X, a.Y - b.Y, a.IsValid && b.IsValid);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return Make(-a.X, -a.Y, a.IsValid);
        }

        public static Vector2 operator *(Vector2 a, double factor)
        {
            return Make(a.X * factor, a.Y * factor, a.IsValid);
        }

        public static Vector2 operator /(Vector2 a, double divisor)
        {
            return Make(a.X / divisor, a.Y / divisor, a.IsValid);
        }

        private static Vector2 Make(double x, double y, bool isValid)
        {
            return new Vector2(x, y) { IsValid = isValid };
        }
    }
}

namespace Renmevik.Math
{
    /// <summary>
    /// A transform of the plane that scales, then moves: p -> p * Scale + Offset. It is valid
    /// when both parts are and the scale keeps the plane (no zero factor).
    /// </summary>
    public struct Transform2
    {
        public Transform2(Vector2 scale, Vector2 offset)
        {
            Scale = scale;
            Offset = offset;
        }

        public Vector2 Scale { get; private set; }

        public Vector2 Offset { get; private set; }

        public bool IsValid
        {
            get { return Scale.IsValid && Offset.IsValid && Scale.X != 0 && Scale.Y != 0; }
        }

        public Vector2 Transform(Vector2 point)
        {
            return new Vector2(point.X * Scale.X + Offset.X, point.Y * Scale.Y + Offset.Y);
        }
    }
}

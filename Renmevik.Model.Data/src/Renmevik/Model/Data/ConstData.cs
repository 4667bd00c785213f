using Renmevik.Math;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// A value that is the same at every time.
    /// </summary>
    public abstract class ConstData<T> : IData<T>
    {
        protected ConstData(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public T GetValue(DataTime time)
        {
            return Value;
        }

        public void SetValue(DataTime time, T value)
        {
            Value = value;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class DoubleConstData : ConstData<double>
    {
        public DoubleConstData(double value)
            : base(value)
        {
        }
    }

    public class StringConstData : ConstData<string>
    {
        public StringConstData(string value)
            : base(value)
        {
        }
    }

    public class Vector2ConstData : ConstData<Vector2>
    {
        public Vector2ConstData(Vector2 value)
            : base(value)
        {
        }
    }

    public class Rect2ConstData : ConstData<Rect2>
    {
        public Rect2ConstData(Rect2 value)
            : base(value)
        {
        }
    }
}

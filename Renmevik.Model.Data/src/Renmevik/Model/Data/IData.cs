using System;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// A value of a drawing that may change over time. Clone returns an independent copy.
    /// </summary>
    public interface IData<T> : ICloneable
    {
        T GetValue(DataTime time);

        void SetValue(DataTime time, T value);
    }
}

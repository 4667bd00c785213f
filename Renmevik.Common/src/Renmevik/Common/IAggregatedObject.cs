namespace Renmevik.Common
{
    /// <summary>
    /// An object that extends another one (an element's or a job's Extension): it is told which
    /// object it extends and which of its properties change.
    /// </summary>
    public interface IAggregatedObject
    {
        void InitAggregate(object aggregatingObject);
        void NotifyPropertyChanged(string propertyName);
        IAggregatedObject Clone();
    }
}

namespace Renmevik.Model.Data
{
    public static class DataHelper
    {
        /// <summary>
        /// Sets the value of data at time; missing data are left alone.
        /// </summary>
        public static void SetValue<T>(IData<T> data, DataTime time, T value)
        {
            if (data != null)
            {
                data.SetValue(time, value);
            }
        }
    }
}

using System;

namespace Renmevik.Common
{
    /// <summary>
    /// Argument checks that throw on a bad value and otherwise hand the value back.
    /// </summary>
    public static class Guard
    {
        public static T ArgumentNull<T>(string argumentName, T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
            return value;
        }

        public static string ArgumentNullOrEmpty(string argumentName, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("The value is empty", argumentName);
            }
            return value;
        }

        /// <summary>
        /// The value as a T; throws when it is null or not a T.
        /// </summary>
        public static T ArgumentNullOrWrongType<T>(string argumentName, object value) where T : class
        {
            ArgumentNull(argumentName, value);
            var typedValue = value as T;
            if (typedValue == null)
            {
                throw new ArgumentException(string.Format("The value is a {0}, not a {1}", value.GetType().FullName, typeof(T).FullName), argumentName);
            }
            return typedValue;
        }

        /// <summary>
        /// The value; throws when it equals the value that stands for "not set".
        /// </summary>
        public static T ArgumentInvalid<T>(string argumentName, T value, T invalidValue)
        {
            if (Equals(value, invalidValue))
            {
                throw new ArgumentException(string.Format("The value {0} is not valid", value), argumentName);
            }
            return value;
        }

        public static void ThrowExceptionIf<TException>(bool condition, string message) where TException : Exception
        {
            if (condition)
            {
                throw (TException)Activator.CreateInstance(typeof(TException), message);
            }
        }
    }
}

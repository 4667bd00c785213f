using System;

namespace Renmevik.Common
{
    /// <summary>
    /// Checks of arguments: each throws the matching argument exception, or gives the value back.
    /// </summary>
    public static class Guard
    {
        public static T ArgumentNull<T>(string argumentName, T value) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
            return value;
        }

        public static string ArgumentNullOrEmpty(string argumentName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Value cannot be null or empty.", argumentName);
            }
            return value;
        }

        /// <summary>
        /// The value as a T; throws when it is null or not a T.
        /// </summary>
        public static T ArgumentNullOrWrongType<T>(string argumentName, object value) where T : class
        {
            ArgumentNull(argumentName, value);
            T result = value as T;
            if (result == null)
            {
                throw new ArgumentException($"Value is a {value.GetType()}, not a {typeof(T)}.", argumentName);
            }
            return result;
        }

        /// <summary>
        /// Throws a T with the message when the condition holds.
        /// </summary>
        public static void ThrowExceptionIf<T>(bool condition, string message) where T : Exception
        {
            if (condition)
            {
                throw (T)Activator.CreateInstance(typeof(T), message);
            }
        }

        /// <summary>
        /// The value; throws when it is the value that stands for none (such as an id of -1).
        /// </summary>
        public static T ArgumentInvalid<T>(string argumentName, T value, T invalidValue)
        {
            if (Equals(value, invalidValue))
            {
                throw new ArgumentException($"Value cannot be {invalidValue}.", argumentName);
            }
            return value;
        }
    }
}

using System;

namespace DortaRia
{
    /// <summary>
    /// Exceptions for values read from, or meant for, the device that match no known code.
    /// </summary>
    public static class Exceptions
    {
        public class BadValueException : Exception
        {
            public BadValueException()
            {
            }

            public BadValueException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Carries the offending value and, when given, the method that met it.
        /// </summary>
        public class BadValueException<T> : BadValueException
        {
            public BadValueException(T value, string method = null) : base($"{method}: bad value {value}")
            {
                Value = value;
            }

            public T Value { get; private set; }
        }
    }
}

using System;

namespace Renraro.Lib.Exceptions
{
    /// <summary>
    /// Argument checks that throw the matching argument exception.
    /// </summary>
    public static class ArgumentValidation
    {
        /// <summary>
        /// Throws ArgumentNullException when the value is null.
        /// </summary>
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Throws ArgumentException when the value is null, empty or only white space.
        /// </summary>
        public static void ThrowIfNullOrWhitespace(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Value must not be empty.", name);
            }
        }

        /// <summary>
        /// Throws ArgumentException when the Guid is empty.
        /// </summary>
        public static void ThrowIfNullOrEmpty(Guid value, string name)
        {
            if (value == Guid.Empty)
            {
                throw new ArgumentException("Value must not be an empty Guid.", name);
            }
        }
    }
}

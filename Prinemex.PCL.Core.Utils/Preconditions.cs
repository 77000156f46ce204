/*
 * Static guards that throw when an argument or state check fails: a null reference gives
 * ArgumentNullException without a parameter name, a false argument check ArgumentException and a
 * false state check InvalidOperationException, both with the caller's message.
 */
using System;

namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Argument and state guards; each throws when its condition does not hold.
    /// </summary>
    public static class Preconditions
    {
        public static void CheckNotNull(object reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException();
            }
        }

        public static void CheckArgument(bool expression, string message)
        {
            if (!expression)
            {
                throw new ArgumentException(message);
            }
        }

        public static void CheckState(bool expression, string message)
        {
            if (!expression)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}

/*
 * Guard helpers that throw a plain Exception with the given message when IsTrue receives false or
 * IsFalse receives true.
 */
using System;

namespace Seldavio.Toolbox.Exceptions
{
    public static class Assert
    {
        public static void IsTrue(bool value, string exceptionmessage)
        {
            if (!value)
                throw new Exception(exceptionmessage);
        }

        public static void IsFalse(bool value, string exceptionmessage)
        {
            if (value)
                throw new Exception(exceptionmessage);
        }
    }
}

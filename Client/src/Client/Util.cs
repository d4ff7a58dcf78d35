using System;

namespace Client
{
    /// <summary>
    /// Small helpers shared by the client.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Gets the message of an exception followed by the messages of its inner exceptions.
        /// </summary>
        public static string ExtractMessage(Exception e)
        {
            string message = e.Message;
            for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            {
                message += " " + inner.Message;
            }
            return message;
        }

        /// <summary>
        /// Writes an address as 0x followed by 16 hexadecimal digits.
        /// </summary>
        public static string WritePaddedHexAddress(long address)
        {
            return "0x" + address.ToString("X16");
        }

        /// <summary>
        /// True when type is baseType or derives from it.
        /// </summary>
        public static bool IsDerivedFrom(Type type, Type baseType)
        {
            return type == baseType || type.IsSubclassOf(baseType);
        }
    }
}

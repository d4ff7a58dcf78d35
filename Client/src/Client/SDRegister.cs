/*
 * Holds one register's name, its X, Y, Z and W component strings and a change mask, and formats
 * the components for display.
 */
using System;

namespace Client
{
    /// <summary>
    /// Contains a GPUPeek register and its value.
    /// </summary>
    public struct SDRegister
    {
        public string Name;
        public string Xvalue;
        public string Yvalue;
        public string Zvalue;
        public string Wvalue;
        public UInt32 ChangedMask;

        /// <summary>
        /// Override for ToString to display the register name.
        /// </summary>
        /// <returns>The register value data, in hex.</returns>
        public override string ToString()
        {
            string returnValue = string.Empty;
            // Components are joined in order, stopping at the first null or empty one. Example: X
            // "1", Y "2", Z empty and W "4" give "1, 2".
            if (Xvalue != null && Xvalue.Length > 0)
            {
                returnValue = Xvalue;
                if (Yvalue != null && Yvalue.Length > 0)
                {
                    returnValue += ", " + Yvalue;
                    if (Zvalue != null && Zvalue.Length > 0)
                    {
                        returnValue += ", " + Zvalue;
                        if (Wvalue != null && Wvalue.Length > 0)
                        {
                            returnValue += ", " + Wvalue;
                        }
                    }
                }
            }
            return returnValue;
        }
    }
}

using System;

namespace Client
{
    /// <summary>
    /// A 16-bit IEEE 754 floating point value (1 sign bit, 5 exponent bits, 10 mantissa bits), as
    /// stored in the FLOAT16 DDS formats. It is only read and turned into a float.
    /// </summary>
    public struct Half
    {
        private readonly ushort bits;

        private Half(ushort bits)
        {
            this.bits = bits;
        }

        /// <summary>
        /// Reads the two little-endian bytes at startIndex.
        /// </summary>
        public static Half ToHalf(byte[] value, int startIndex)
        {
            return new Half(BitConverter.ToUInt16(value, startIndex));
        }

        /// <summary>
        /// Exact conversion: exponent 0 holds zero and the subnormals (mantissa * 2^-24),
        /// exponent 31 holds the infinities (mantissa 0) and NaN, every other exponent e gives
        /// (1 + mantissa / 1024) * 2^(e - 15).
        /// </summary>
        public static explicit operator float(Half value)
        {
            int sign = (value.bits & 0x8000) != 0 ? -1 : 1;
            int exponent = (value.bits >> 10) & 0x1f;
            int mantissa = value.bits & 0x3ff;

            if (exponent == 0)
            {
                return sign * mantissa * (float)Math.Pow(2, -24);
            }
            if (exponent == 31)
            {
                return mantissa == 0 ? sign * float.PositiveInfinity : float.NaN;
            }
            return sign * (1 + mantissa / 1024.0f) * (float)Math.Pow(2, exponent - 15);
        }

        public override string ToString()
        {
            return ((float)this).ToString();
        }
    }
}

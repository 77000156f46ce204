using System;
using System.Text;

namespace Prinemex.PCL.Core.Utils
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Returns a new array padded to the left
        /// </summary>
        /// <param name="src">Source.</param>
        /// <param name="totalLength">Total length.</param>
        public static byte[] ZeroPadLeft(this byte[] src, int totalLength)
        {
            // totalLength must be at least src.Length, otherwise the offset is negative and
            // BlockCopy throws; when it is larger, the leading bytes stay zero.
            byte [] newByteArray = new byte[totalLength];
            // Copying at offset totalLength - src.Length right-aligns the data, e.g. {0xAB} padded
            // to 3 gives {0x00, 0x00, 0xAB}.
            Buffer.BlockCopy (src, 0, newByteArray, totalLength - src.Length, src.Length);
            return newByteArray;
        }

        /// <summary>
        /// Converts a byte array into a string of binary characters, separated by a dash
        /// </summary>
        /// <param name="src">Source.</param>
        public static string ToBitString(this byte[] src)
        {
            var returnValue = new StringBuilder();
            // A null or empty array gives an empty string, not an exception.
            if (src != null) 
            {
                var max = src.Length;
                for (var i = 0; i < max; i++)
                {
                    // Each byte is padded to 8 binary digits, e.g. 5 becomes "00000101", so groups
                    // keep a fixed width.
                    returnValue.Append(Convert.ToString(src[i], 2).PadLeft(8, '0'));
                    // The dash is written only between bytes, never after the last one.
                    if (i < max - 1) 
                    {
                        returnValue.Append("-");
                    }
                }
            }
            return returnValue.ToString();
        }

        /// <summary>
        /// Converts a byte array into a string of hex pairs, separated by a dash
        /// </summary>
        /// <param name="src">Source.</param>
        public static string ToHexByteString(this byte[] src)
        {
            var returnValue = new StringBuilder();
            if (src != null) 
            {
                var max = src.Length;
                for (var i = 0; i < max; i++)
                {
                    // "X2" gives two uppercase hex digits, e.g. {0x0A, 0xFF} gives "0A-FF".
                    returnValue.Append(src[i].ToString("X2"));
                    if (i < max - 1) 
                    {
                        returnValue.Append("-");
                    }
                }
            }
            return returnValue.ToString();
        }
    }
}

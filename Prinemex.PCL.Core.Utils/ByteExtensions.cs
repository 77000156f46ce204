namespace Prinemex.PCL.Core.Utils
{
    public static class ByteExtensions {
        public enum BitChangeMode {
            /// <summary>
            /// Set a bit if it's not set yet.
            /// </summary>
            Set,
            /// <summary>
            /// Unset a bit if it's set.
            /// </summary>
            Unset,
            /// <summary>
            /// Invert a bit by unsetting it if it's set and setting it if it's not set yet.
            /// </summary>
            Toogle
        }

        /// <summary>
        /// bit must be in the range 0-7; higher values are truncated by the byte cast, e.g. bit 8
        /// gives a zero mask and the byte is returned unchanged.
        /// </summary>
        public static byte ChangeBit(this byte b, int bit, BitChangeMode mode)
        {
            var mask = (byte)(1 << bit);
            var isBitSet = ((b & mask) != 0);
            switch (mode) {
                case BitChangeMode.Set:
                    if (!isBitSet) {
                        b = (byte)(b | mask); // set the bit
                    }
                    break;
                case BitChangeMode.Unset:
                    if (isBitSet) {
                        b = (byte)(b & ~mask); // unset the bit
                    }
                    break;
                case BitChangeMode.Toogle:
                    // XOR flips only the masked bit, e.g. 0b0101 toggled at bit 0 gives 0b0100.
                    b = (byte)(b ^ mask);
                    break;
            }
            // The byte is passed by value, so callers must use the return value.
            return b;
        }
    }
}

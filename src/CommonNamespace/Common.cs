namespace CommonNamespace
{
    /// <summary>
    /// Byte-array helpers.
    /// </summary>
    static class Common
    {
        /// <summary>
        /// Reverses length bytes of buf from offset in place (byte order of a float or an integer).
        /// </summary>
        public static void ReverseBytes(byte[] buf, int offset, int length)
        {
            System.Array.Reverse(buf, offset, length);
        }

        public static bool CompareArrays(byte[] ar1, int offset1, byte[] ar2, int offset2, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (ar1[offset1 + i] != ar2[offset2 + i])
                    return false;
            }
            return true;
        }
    }
}

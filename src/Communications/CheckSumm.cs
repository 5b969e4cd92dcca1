using System;

namespace Communications
{
    /// <summary>
    /// Check sums of the Modbus frames. The CRCs are sent low byte first.
    /// </summary>
    static class CheckSumm
    {
        /// <summary>
        /// CRC-16/MODBUS: poly 0x8005 reflected (0xA001), init 0xFFFF, no final XOR.
        /// </summary>
        public static UInt16 Crc16(byte[] buffer, int length)
        {
            return Crc16Reflected(buffer, length, 0xFFFF);
        }

        /// <summary>
        /// The meters' own CRC, CRC-16/ARC: poly 0x8005 reflected (0xA001), init 0x0000, no final
        /// XOR, check value 0xBB3D.
        /// </summary>
        public static UInt16 Crc16DDD(byte[] buffer, int length)
        {
            return Crc16Reflected(buffer, length, 0x0000);
        }

        /// <summary>
        /// Modbus ASCII LRC: the two's complement of the byte sum.
        /// </summary>
        public static byte Crc(byte[] buffer, int length)
        {
            byte sum = 0;
            for (int i = 0; i < length; i++)
                sum += buffer[i];
            return (byte)(-sum);
        }

        private static UInt16 Crc16Reflected(byte[] buffer, int length, UInt16 crc)
        {
            for (int i = 0; i < length; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 1) != 0)
                        crc = (UInt16)((crc >> 1) ^ 0xA001);
                    else
                        crc >>= 1;
                }
            }
            return crc;
        }
    }
}

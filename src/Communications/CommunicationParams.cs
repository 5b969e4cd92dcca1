namespace Communications
{
    /// <summary>
    /// HART constants of the Brilato meters, the protocol selector, and, as an instance, the
    /// connection settings chosen by the user.
    /// </summary>
    public class CommunicationParams
    {
        /// <summary>
        /// Long-frame delimiter of a master request.
        /// </summary>
        public const byte HART_MASTER = 0x82;
        /// <summary>
        /// Long-frame delimiter of a slave reply.
        /// </summary>
        public const byte HART_SLAVE = 0x86;
        /// <summary>
        /// HART user command (0x7d..0xee) that carries a Modbus RTU frame.
        /// </summary>
        public const byte HART_BRILATO_FUNCTION_LEGAL = 0x80;
        /// <summary>
        /// Read interval in ms: a reply ends when the line stays quiet this long.
        /// </summary>
        public const int HART_READ_TIMEOUT = 100;
        /// <summary>
        /// Manufacturer and device type bytes, the first two bytes of a Brilato long address.
        /// </summary>
        public static byte[] HART_BRILATO_ID = new byte[2] { 0x2B, 0x17 };
        /// <summary>
        /// Device id that every Brilato meter answers to, the last three bytes of the long
        /// address used before the meter's own address is known.
        /// </summary>
        public static byte[] HART_BRILATO_P2P_SERIAL_BROADCAST = new byte[3] { 0x00, 0x00, 0x00 };

        public enum tProtocol { modbusascii, modbusrtu, modbusrtuddd, modbustcp, ppp, hart_peer_to_peer };

        /// <summary>
        /// Reply timeout in ms.
        /// </summary>
        public int RepeatTout = 1000;
    }
}

using System;

namespace TalreVel.Brilato
{
    /// <summary>
    /// Bits of the diagnostic flags register (generation 0 meters).
    /// </summary>
    static class BrilatoDevice_Diagnostics
    {
        public const UInt32 NO_WATER = 0x00000001;
        public const UInt32 DIRTY_WARNING = 0x00000004;
        public const UInt32 CONDUCTIVITY_ON = 0x00000010;
        public const UInt32 ALGO_TEST_WATER = 0x00004000;
        public const UInt32 MG_ERROR = 0x00008000;
        public const UInt32 MG_WARNING = 0x00010000;
    }
}

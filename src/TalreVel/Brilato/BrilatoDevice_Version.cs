using System;

namespace TalreVel.Brilato
{
    /// <summary>
    /// Registers 0..2 of the meter: device type, software version and status register.
    /// </summary>
    class BrilatoDevice_Version
    {
        public UInt16 DeviceType;
        public UInt16 SoftwareVersionInt;
        public UInt16 StatusRegister;

        public void Clear()
        {
            DeviceType = 0;
            SoftwareVersionInt = 0;
            StatusRegister = 0;
        }

        /// <summary>
        /// Type 5901 is the technological meter, unlocked by the technological access key.
        /// </summary>
        public static bool IsTechnologicalFlowmeter(UInt16 devtype)
        {
            return devtype == 5901;
        }

        /// <summary>
        /// Generation 1 (firmware 783 on) holds MaxFlow as a float and the NAMUR diagnostics mask;
        /// generation 0 holds MaxFlow as an integer and the older diagnostic flags.
        /// </summary>
        public static int GetGeneration(UInt16 devtype, UInt16 version)
        {
            return version >= 783 ? 1 : 0;
        }
    }
}

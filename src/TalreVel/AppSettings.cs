using CommonNamespace;

namespace TalreVel
{
    /// <summary>
    /// The program's settings, kept as XML in AppSettings.txt. A new object holds the first-start
    /// defaults.
    /// </summary>
    public class AppSettings
    {
        public AppSettings_Common Common = new AppSettings_Common();
        public AppSettings_PrintLabels PrintLabels = new AppSettings_PrintLabels();

        /// <summary>
        /// Deep copy: later changes to either object do not reach the other.
        /// </summary>
        public void CopyFrom(AppSettings src)
        {
            Common = src.Common.Clone();
            PrintLabels = src.PrintLabels.Clone();
        }

        public static AppSettings Load(string filename)
        { return (AppSettings)Serializer.Load(typeof(AppSettings), filename); }
        /// <summary>
        /// Returns whether the file was written.
        /// </summary>
        public bool Save(string filename) { return Serializer.Save(this, filename); }
    }

    public class AppSettings_Common
    {
        /// <summary>
        /// voltage_method: the operator enters the voltage across the etalon resistor and the
        /// current is V / R (four wires); current_method: the operator enters the current.
        /// </summary>
        public enum tMethod
        {
            voltage_method = 0,
            current_method
        }

        public enum tStandType
        {
            RSA_StandType = 0,
            RSV_StandType
        }

        public string CommPort = "COM3";
        public bool DoCalibration = true;
        public bool DoVerification = true;
        public bool EnterParamsManually = false;
        public bool DynamicRangeManually = false;
        public bool IsHartModemOwen = false;
        public bool UseBarCode = false;
        /// <summary>
        /// Ohms: the HART loop resistor.
        /// </summary>
        public double EtalonResistor = 250;
        public byte HartAddr = 0;
        public tMethod Method = tMethod.voltage_method;
        public tStandType StandType = tStandType.RSA_StandType;

        internal AppSettings_Common Clone() { return (AppSettings_Common)MemberwiseClone(); }

        /// <summary>
        /// An item of the measuring-method list of the settings dialog.
        /// </summary>
        public class AppSettings_ComboMethod
        {
            public tMethod Method;

            public AppSettings_ComboMethod(tMethod method)
            {
                Method = method;
            }

            public override string ToString()
            {
                return StringProvider.GetString(Method == tMethod.voltage_method ? "Settings_Method_Voltage" : "Settings_Method_Current");
            }
        }

        /// <summary>
        /// An item of the stand-type list of the settings dialog.
        /// </summary>
        public class AppSettings_StandType
        {
            public tStandType StandType;

            public AppSettings_StandType(tStandType standType)
            {
                StandType = standType;
            }

            public override string ToString()
            {
                return StringProvider.GetString(StandType == tStandType.RSA_StandType ? "Settings_Common_StandType_RSA" : "Settings_Common_StandType_RSV");
            }
        }
    }

    public class AppSettings_PrintLabels
    {
        /// <summary>
        /// Centimetres from the left edge of the printable area.
        /// </summary>
        public double LeftOffset = 0;
        /// <summary>
        /// Centimetres from the top edge of the printable area.
        /// </summary>
        public double RightOffset = 0;
        /// <summary>
        /// Percent: 100 prints the label at its natural size.
        /// </summary>
        public double Zoom = 100;
        /// <summary>
        /// Centres the label on the page and ignores both offsets.
        /// </summary>
        public bool Center = false;

        internal AppSettings_PrintLabels Clone() { return (AppSettings_PrintLabels)MemberwiseClone(); }
    }

    /// <summary>
    /// An item of the COM-port list of the settings dialog; Mark is "*" for a port present on the
    /// system, else null.
    /// </summary>
    public class AppSettings_ComboCommPort
    {
        public string Name;
        public string Mark;

        public AppSettings_ComboCommPort(string name, string mark)
        {
            Name = name;
            Mark = mark;
        }

        public override string ToString()
        {
            return Mark == null ? Name : string.Format("{0} {1}", Name, Mark);
        }
    }
}

using System;

namespace TalreVel
{
    /// <summary>
    /// The results of one verification of a flowmeter's current output: the loop current measured
    /// at the 4 mA point (Low) and at the 20 mA point (High), and what the report and the database
    /// record need besides.
    /// </summary>
    internal class HARTVerificationData
    {
        public enum tPoint
        {
            Low = 0,
            High
        }

        private const double CURRENT_LOW = 4.0;
        private const double CURRENT_HIGH = 20.0;
        private const double CURRENT_SPAN = CURRENT_HIGH - CURRENT_LOW;
        /// <summary>
        /// Permitted error, % of the 16 mA span: 0.032 mA, the tolerance the calibration applies
        /// at its 10 mA test.
        /// </summary>
        private const double ERROR_LIMIT_PROC = 0.2;

        public long Id = -1;
        public float Du = 0;
        public float MaxFlow = 0;
        public uint Serial = 0;
        public ushort DevType = 0;
        /// <summary>
        /// 0: PIP90; 1: adapter version below 10 (RSA); 2: version 10 or more (RSV).
        /// </summary>
        public int AdapterType = 0;
        public byte[] HartId = new byte[5];
        public byte[] UniqueId = new byte[8];
        public float EtalonResistor = 0;
        public DateTime Date = new DateTime(0);
        public AppSettings_Common.tMethod Method = AppSettings_Common.tMethod.voltage_method;
        /// <summary>
        /// mA, in both methods.
        /// </summary>
        public double CurrentLow = 0;
        public double CurrentHigh = 0;
        /// <summary>
        /// mV; 0 in the current method.
        /// </summary>
        public double VoltageLow = 0;
        public double VoltageHigh = 0;
        /// <summary>
        /// Ohms; 0 in the current method.
        /// </summary>
        public double ResistanceLow = 0;
        public double ResistanceHigh = 0;
        public float DynRangeMin = 0;
        public float DynRangeMax = 0;

        public void Clear()
        {
            CopyFrom(new HARTVerificationData());
        }

        public void CopyFrom(HARTVerificationData src)
        {
            Id = src.Id;
            Du = src.Du;
            MaxFlow = src.MaxFlow;
            Serial = src.Serial;
            DevType = src.DevType;
            AdapterType = src.AdapterType;
            HartId = (byte[])src.HartId.Clone();
            UniqueId = (byte[])src.UniqueId.Clone();
            EtalonResistor = src.EtalonResistor;
            Date = src.Date;
            Method = src.Method;
            CurrentLow = src.CurrentLow;
            CurrentHigh = src.CurrentHigh;
            VoltageLow = src.VoltageLow;
            VoltageHigh = src.VoltageHigh;
            ResistanceLow = src.ResistanceLow;
            ResistanceHigh = src.ResistanceHigh;
            DynRangeMin = src.DynRangeMin;
            DynRangeMax = src.DynRangeMax;
        }

        /// <summary>
        /// Error of the point, % of the span: positive when the measured current is above the
        /// nominal 4 or 20 mA.
        /// </summary>
        public double GetError(tPoint point)
        {
            if (point == tPoint.Low)
                return (CurrentLow - CURRENT_LOW) / CURRENT_SPAN * 100.0;
            return (CurrentHigh - CURRENT_HIGH) / CURRENT_SPAN * 100.0;
        }

        /// <summary>
        /// Permitted error, %.
        /// </summary>
        public float GetErrorProcLimit(tPoint point)
        {
            return (float)ERROR_LIMIT_PROC;
        }

        /// <summary>
        /// Permitted error, mA.
        /// </summary>
        public double GetErrorAbsLimit(tPoint point)
        {
            return ERROR_LIMIT_PROC * CURRENT_SPAN / 100.0;
        }

        public bool VerificationPassed(tPoint point)
        {
            return Math.Abs(GetError(point)) <= ERROR_LIMIT_PROC;
        }
    }
}

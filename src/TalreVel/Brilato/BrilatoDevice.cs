using System;
using System.Collections.Generic;
using CommonNamespace;
using Communications;
using ProtocolNamespace;

namespace TalreVel.Brilato
{
    /// <summary>
    /// A Brilato meter reached over Modbus: reads its registers into Data and writes parameters,
    /// each request one transaction of the given CommunicationProtocol.
    /// </summary>
    class BrilatoDevice
    {
        /// <summary>
        /// A list of parameter writes and the object that asked for them.
        /// </summary>
        public class BrilatoDevice_WriteDataParams
        {
            public object Sender;
            public List<BrilatoDevice_WriteData> Params4Write = new List<BrilatoDevice_WriteData>();

            public void Clear()
            {
                Sender = null;
                Params4Write.Clear();
            }
        }

        /// <summary>
        /// One parameter and its value, encoded in host byte order into Param.Length bytes (cut
        /// or padded with zeros).
        /// </summary>
        public class BrilatoDevice_WriteData
        {
            public BrilatoDevice_ParamsDescr.Param Param;
            public byte[] Data;

            public BrilatoDevice_WriteData(BrilatoDevice_ParamsDescr.Param param, byte[] value)
            {
                Param = param;
                Data = new byte[param.Length];
                Array.Copy(value, Data, Math.Min(value.Length, Data.Length));
            }

            public BrilatoDevice_WriteData(BrilatoDevice_ParamsDescr.Param param, UInt16 value)
                : this(param, BitConverter.GetBytes(value))
            {
            }

            public BrilatoDevice_WriteData(BrilatoDevice_ParamsDescr.Param param, UInt32 value)
                : this(param, BitConverter.GetBytes(value))
            {
            }

            public BrilatoDevice_WriteData(BrilatoDevice_ParamsDescr.Param param, float value)
                : this(param, BitConverter.GetBytes(value))
            {
            }
        }

        /// <summary>
        /// Raised after WorkLoop_WriteParams with the request's Sender and the writes not done
        /// (empty when all succeeded).
        /// </summary>
        public delegate void WritingCompletedDelegate(object sender, List<BrilatoDevice_WriteData> writeParamsLeft);
        public event WritingCompletedDelegate WritingCompleted;

        /// <summary>
        /// Modbus address of the meter inside the HART frame.
        /// </summary>
        private const byte MODBUS_NET_ADDR = 1;
        private const byte MODBUS_READ_HOLDING = 3;
        private const byte MODBUS_WRITE_MULTIPLE = 16;
        /// <summary>
        /// HART user commands, the range searched for the one that carries Modbus.
        /// </summary>
        private const byte HART_USER_FUNCTION_FIRST = 0x7D;
        private const byte HART_USER_FUNCTION_LAST = 0xEE;

        /// <summary>
        /// Texts of the Modbus exception codes, the code being the index.
        /// </summary>
        private static readonly string[] ModbusExceptions = {
            StringProvider.ModbusException_NoError,
            StringProvider.ModbusException_IllegalFunction,
            StringProvider.ModbusException_IllegalDataAddress,
            StringProvider.ModbusException_IllegalDataValue,
            StringProvider.ModbusException_SlaveDeviceFailure,
            StringProvider.ModbusException_Acknowledge,
            StringProvider.ModbusException_SlaveDeviceBusy,
            StringProvider.ModbusException_Empty1,
            StringProvider.ModbusException_MemoryParityError,
            StringProvider.ModbusException_Empty2,
            StringProvider.ModbusException_GatewayPathAnavalible,
            StringProvider.ModbusException_GatewayTargetDeviceFailureToResponde };

        private CommunicationProtocol _protocol;
        private CommunicationParams _settings;
        private Buffers _buffers = new Buffers();
        private string _strLastError = "";
        // Writes go through the protocol of the last read.
        private CommunicationParams.tProtocol _protoType = CommunicationParams.tProtocol.hart_peer_to_peer;

        private BrilatoDevice_Data _data = new BrilatoDevice_Data();
        public BrilatoDevice_Data Data
        {
            get { return _data; }
        }

        private string _strUserPassword = "";
        public string StrUserPassword
        {
            get { return _strUserPassword; }
            set { _strUserPassword = value; }
        }

        private BrilatoDevice_WriteDataParams _params4Write;
        /// <summary>
        /// A write request queued for the manager's loop.
        /// </summary>
        public BrilatoDevice_WriteDataParams Params4Write
        {
            get { return _params4Write; }
            set { _params4Write = value; }
        }

        private BrilatoDevice_WriteDataParams _params4WriteWork;
        /// <summary>
        /// The request that WorkLoop_WriteParams writes.
        /// </summary>
        public BrilatoDevice_WriteDataParams Params4WriteWork
        {
            get { return _params4WriteWork; }
            set { _params4WriteWork = value; }
        }

        /// <summary>
        /// settings.RepeatTout is the reply timeout of every request.
        /// </summary>
        public BrilatoDevice(CommunicationProtocol protocol, CommunicationParams settings)
        {
            _protocol = protocol;
            _settings = settings;
        }

        #region Names of device types

        public static string GetStrFamilyType(ushort devtype)
        {
            return StringProvider.GetString(StringProvider.BrilatoDeviceType_Family);
        }

        /// <summary>
        /// The model name; the type code in hex for a type that has none.
        /// </summary>
        public static string GetStrDeviceType(ushort devtype)
        {
            switch (devtype)
            {
                case 5889: return StringProvider.GetString(StringProvider.BrilatoDeviceType_T1);
                case 5895: return StringProvider.GetString(StringProvider.BrilatoDeviceType_T3);
                case 5896: return StringProvider.GetString(StringProvider.BrilatoDeviceType_RS);
                case 5897: return StringProvider.GetString(StringProvider.BrilatoDeviceType_K);
                case 5901: return StringProvider.GetString(StringProvider.BrilatoDeviceType_SV);
                case 5902: return StringProvider.GetString(StringProvider.BrilatoDeviceType_M);
            }
            return devtype.ToString("X4");
        }

        /// <summary>
        /// Model, Du and MaxFlow, e.g. "T1-50-72" (MaxFlow with one decimal when it has one).
        /// </summary>
        public static string GetStrFullName(ushort devtype, ushort du, float maxFlow, string suffix)
        {
            string strMaxFlow = (maxFlow == (int)maxFlow) ? ((int)maxFlow).ToString() : FloatFormatter.Set(maxFlow, "F1");
            return string.Format("{0}-{1}-{2}{3}", GetStrDeviceType(devtype), du, strMaxFlow, suffix);
        }

        #endregion

        public string GetStrLastError()
        {
            return _strLastError;
        }

        /// <summary>
        /// Forgets what was read and the last error, before a new exchange with a meter.
        /// </summary>
        public void ResetStateMachine()
        {
            _data.Clear();
            _strLastError = "";
        }

        #region Values read

        public UInt16 GetDeviceType()
        {
            return _data.Version.DeviceType;
        }

        public UInt16 GetSoftwareVersion()
        {
            return _data.Version.SoftwareVersionInt;
        }

        /// <summary>
        /// 783 gives "7.83".
        /// </summary>
        public string Format_Version(UInt16 version)
        {
            return string.Format("{0}.{1:D2}", version / 100, version % 100);
        }

        private ushort Addr(BrilatoDevice_ParamsDescr.Param.tPublicType publicType)
        {
            return BrilatoDevice_ParamsDescr.Get().GetParam(publicType).Addr;
        }

        public uint GetSerial()
        {
            return _data.GetUInt32(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.SerialNumber));
        }

        public float GetDU()
        {
            return _data.GetUInt16(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.DU));
        }

        public float GetMaxFlowFloat()
        {
            return _data.GetFloat(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowFloat));
        }

        public UInt16 GetMaxFlowInt()
        {
            return _data.GetUInt16(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowInt));
        }

        public UInt16 GetF1OutputType()
        {
            return _data.GetUInt16(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.F1Type));
        }

        public UInt16 GetF2OutputType()
        {
            return _data.GetUInt16(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.F2Type));
        }

        public float GetImpulseWeight()
        {
            return _data.GetFloat(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.ImpulseWeight));
        }

        public UInt32 GetNamurmask_Off()
        {
            return _data.GetUInt32(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskOff));
        }

        public UInt32 GetTestFlags()
        {
            return _data.GetUInt32(Addr(BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticFlags));
        }

        #endregion

        /// <summary>
        /// Tries the HART user commands, HART_BRILATO_FUNCTION_LEGAL first, until one answers a
        /// read of the version registers, and keeps it on the protocol. A meter that answers none
        /// leaves HART_BRILATO_FUNCTION_LEGAL set and gives timeout_error.
        /// </summary>
        public ILoggerDescription.TypeError IdentifyModbusOverHARTFunction(CommunicationParams.tProtocol protoType)
        {
            ILoggerDescription.TypeError terr;

            // The step before the range tries HART_BRILATO_FUNCTION_LEGAL, the range then skips it.
            for (int i = HART_USER_FUNCTION_FIRST - 1; i <= HART_USER_FUNCTION_LAST; i++)
            {
                if (i == CommunicationParams.HART_BRILATO_FUNCTION_LEGAL)
                    continue;
                _protocol.ModbusOverHartFunc = (i < HART_USER_FUNCTION_FIRST) ? CommunicationParams.HART_BRILATO_FUNCTION_LEGAL : (byte)i;
                if ((terr = ReadDataDiapason(0, 3, protoType)) != ILoggerDescription.TypeError.timeout_error)
                    return terr;
            }
            _protocol.ModbusOverHartFunc = CommunicationParams.HART_BRILATO_FUNCTION_LEGAL;
            return ILoggerDescription.TypeError.timeout_error;
        }

        /// <summary>
        /// Reads regcnt registers from addr into Data.MemoryMap (function 3); a read that
        /// starts at register 0 and covers 0..2 also sets Data.Version.
        /// </summary>
        public ILoggerDescription.TypeError ReadDataDiapason(ushort addr, uint regcnt, CommunicationParams.tProtocol protoType)
        {
            ILoggerDescription.TypeError terr;
            ModbusProtocolParams par = NewRequest(MODBUS_READ_HOLDING, protoType);

            _protoType = protoType;
            par.AddrR = addr;
            par.RegsR = regcnt;
            par.dest = _data.MemoryMap.MemoryMap;
            par.destoffset = (uint)(addr * 2);
            if ((terr = ModbusTransaction(par)) == ILoggerDescription.TypeError.no_error && addr == 0 && regcnt >= 3)
            {
                _data.Version.DeviceType = _data.GetUInt16(0);
                _data.Version.SoftwareVersionInt = _data.GetUInt16(1);
                _data.Version.StatusRegister = _data.GetUInt16(2);
            }
            return terr;
        }

        /// <summary>
        /// Writes Params4WriteWork in order (function 16), stopping at the first failure, then
        /// raises WritingCompleted with the writes not done.
        /// </summary>
        public ILoggerDescription.TypeError WorkLoop_WriteParams()
        {
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.no_error;
            List<BrilatoDevice_WriteData> left = new List<BrilatoDevice_WriteData>(_params4WriteWork.Params4Write);

            foreach (BrilatoDevice_WriteData wd in _params4WriteWork.Params4Write)
            {
                ModbusProtocolParams par = NewRequest(MODBUS_WRITE_MULTIPLE, _protoType);
                par.AddrW = wd.Param.Addr;
                par.RegsW = (uint)(wd.Data.Length / 2);
                par.src = wd.Data;
                if ((terr = ModbusTransaction(par)) != ILoggerDescription.TypeError.no_error)
                    break;
                left.Remove(wd);
            }
            if (WritingCompleted != null)
                WritingCompleted(_params4WriteWork.Sender, left);
            return terr;
        }

        private ModbusProtocolParams NewRequest(byte func, CommunicationParams.tProtocol protoType)
        {
            ModbusProtocolParams par = new ModbusProtocolParams();
            par.netAddr = MODBUS_NET_ADDR;
            par.func = func;
            par.bufPar = _buffers;
            par.tp = _protocol;
            par.protoType = protoType;
            par.repeatTimeoutMs = _settings.RepeatTout;
            return par;
        }

        /// <summary>
        /// Builds the RTU frame of par (read 3 or write 16) in par.bufPar, runs it through par.tp
        /// and, for a read, copies the registers to par.dest. Registers travel high byte first
        /// and are kept in host byte order.
        /// </summary>
        private ILoggerDescription.TypeError ModbusTransaction(ModbusProtocolParams par)
        {
            ILoggerDescription.TypeError terr;
            Buffers buf = par.bufPar;
            byte[] tx = buf.TxBuffer;
            byte[] rx = buf.RxBuffer;
            UInt16 crc;
            int i;

            buf.Clear();
            tx[0] = par.netAddr;
            tx[1] = par.func;
            if (par.func == MODBUS_READ_HOLDING)
            {
                SetUInt16(tx, 2, par.AddrR);
                SetUInt16(tx, 4, (ushort)par.RegsR);
                buf.TxLength = 6;
            }
            else
            {
                SetUInt16(tx, 2, par.AddrW);
                SetUInt16(tx, 4, (ushort)par.RegsW);
                tx[6] = (byte)(par.RegsW * 2);
                Array.Copy(par.src, par.srcoffset, tx, 7, tx[6]);
                for (i = 0; i < tx[6]; i += 2)
                    Common.ReverseBytes(tx, 7 + i, 2);
                buf.TxLength = 7 + tx[6];
            }
            // CRC slot: plain RTU sends it as set here; the other protocols put their own.
            crc = CheckSumm.Crc16(tx, buf.TxLength);
            tx[buf.TxLength++] = (byte)crc;
            tx[buf.TxLength++] = (byte)(crc >> 8);

            _strLastError = "";
            if ((terr = par.tp.Transaction(buf, par.repeatTimeoutMs, par.protoType, ref _strLastError)) != ILoggerDescription.TypeError.no_error)
                return terr;

            if ((rx[1] & 0x7F) != par.func)
            {
                _strLastError = StringProvider.GetString(StringProvider.ModbusLogicError_UnknownFunctionInReply);
                return ILoggerDescription.TypeError.logicerror_error;
            }
            if ((rx[1] & 0x80) != 0)
            {
                _strLastError = StringProvider.GetString(rx[2] < ModbusExceptions.Length ? ModbusExceptions[rx[2]] : StringProvider.ModbusException_UnknownException);
                return ILoggerDescription.TypeError.logicerror_error;
            }
            if (par.func == MODBUS_READ_HOLDING)
            {
                Array.Copy(rx, 3, par.dest, par.destoffset, par.RegsR * 2);
                for (i = 0; i < par.RegsR * 2; i += 2)
                    Common.ReverseBytes(par.dest, (int)par.destoffset + i, 2);
            }
            return terr;
        }

        /// <summary>
        /// Puts value high byte first at buffer[offset].
        /// </summary>
        private static void SetUInt16(byte[] buffer, int offset, ushort value)
        {
            buffer[offset] = (byte)(value >> 8);
            buffer[offset + 1] = (byte)value;
        }
    }
}

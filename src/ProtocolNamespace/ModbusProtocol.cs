/*
 * Defines two helpers for Modbus exchanges: a parameter set describing one request, with device
 * address, function, read and write register ranges, source and destination buffers with offsets,
 * retry settings and file and record numbers, and a list pairing extended error codes with their
 * text.
 */
using Communications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProtocolNamespace
{
    class ModbusProtocolParams
    {
        public byte netAddr;
        public byte func;
        public ushort AddrR;
        public uint RegsR;
        public ushort AddrW;
        public uint RegsW;
        public byte[] src;
        public uint srcoffset;
        public byte[] dest;
        public uint destoffset;

        public Communications.Buffers bufPar;
        public CommunicationProtocol tp;

        public CommunicationParams.tProtocol protoType;

        public int repeatTimeoutMs;
        public int repeatCnt;

        public ushort Fileno;
        public ushort Recno;

        /// <summary>
        /// The constructor calls Clear, so a new instance and a reused, cleared one start from the
        /// same state.
        /// </summary>
        internal ModbusProtocolParams()
        {
            Clear();
        }
        internal void Clear()
        {
            netAddr = 0;   func = 0;   AddrR = 0;  RegsR = 0;  AddrW = 0;
            RegsW = 0; src = null; srcoffset = 0;  dest = null;  destoffset = 0;  bufPar = null;  tp = null;
            // After Clear the protocol type is modbusrtu, and buffers and transport are null.
            protoType = CommunicationParams.tProtocol.modbusrtu;
            repeatTimeoutMs = 0;
            repeatCnt = 0;

            Fileno = 0;
            Recno = 0;
        }
    }

    class ModbusExtendErrors
    {
        /// <summary>
        /// The two lists are parallel: Add appends to both, so index i in each refers to the same
        /// error.
        /// </summary>
        private List<byte> _code = new List<byte>();
        private List<string> _str = new List<string>();

        public ModbusExtendErrors() { }

        public Int32 Count { get { return _code.Count; } }

        public byte GetCode(Int32 index)
        {
            if (index >= 0 && index < _code.Count)
                return _code[index];
            // An out-of-range index returns 0xFF here and an empty string in GetStr instead of
            // throwing.
            return 0xFF;
        }
        public string GetStr(int index)
        {
            if (index >= 0 && index < _str.Count)
                return _str[index];
            return "";
        }
        public void Add(byte code, string str)
        {
            _code.Add(code); _str.Add(str);
        }
    }
}

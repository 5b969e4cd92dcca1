/*
 * Holds a single shared table of the meter's parameters, one row per parameter. Each row gives the
 * start register, value type, access kind, byte length, display-name key and an optional value
 * list. The constructor fills the table in register order and is run once, lazily, by Get. The two
 * GetParam overloads search the rows with List.Find, returning the first match or null. Rows are
 * shared objects with public fields, so a change made through one returned Param is seen by every
 * later caller.
 */
using System;
using System.Collections.Generic;
using CommonNamespace;

namespace TalreVel.Brilato
{
    /// <summary>
    /// The meter's register map: one row per parameter. Registers 0..2 (device type, software
    /// version, status register) are read as BrilatoDevice_Version and are not rows here. Addr
    /// counts 16-bit registers, Length counts bytes.
    /// </summary>
    class BrilatoDevice_ParamsDescr
    {
        /// <summary>
        /// One table row. Addr is in registers but Length is in bytes, so a 4-byte value spans two
        /// registers: SerialNumber at 3 with Length 4 occupies registers 3 and 4.
        /// </summary>
        internal class Param
        {
            /// <summary>
            /// Names a parameter independently of its address. Size comes last and equals 35, the
            /// number of members before it. Size has no row, so GetParam(Size) returns null.
            /// </summary>
            public enum tPublicType
            {
                SerialNumber,
                DU,
                MaxFlowInt,
                MaxFlowFloat,
                AccessLevel,
                UserPassword,
                F1Type,
                F2Type,
                ImpulseWeight,
                ImpulseWeightTemporary,
                DischargeImitation,
                DiagnosticFlags,
                DiagnosticsMaskOff,
                DiagnosticsMaskM,
                DiagnosticsMaskS,
                DiagnosticsMaskC,
                DiagnosticsMaskF,
                U1,
                Q1,
                U2,
                Q2,
                Zero,
                CutoffThreshold,
                ShortcircuitThreshold,
                DirtThreshold,
                NoWaterThreshold,
                ShortcircuitAdc,
                Test500HzStart,
                Nakachka,
                InductorAndMeasurementTurnOff,
                ArchiveType,
                CharsAfterDotI,
                ExtScreens,
                RTCBcd,
                RTCBin,
                Size
            }

            /// <summary>
            /// The members are distinct bits and can be combined with |. Every row here uses a
            /// single value, and no row uses none or buttonaccess.
            /// </summary>
            [Flags]
            public enum tAccess
            {
                none = 0,
                readonlyaccess = 1,
                passaccess = 2,
                keyaccess = 4,
                buttonaccess = 8
            }

            /// <summary>
            /// Together with Length, gives how a row's bytes are read. For example, the chars row
            /// UserPassword takes 8 bytes, which is four registers (10..13).
            /// </summary>
            public enum tValueType
            {
                uint16,
                uint32,
                float32,
                chars,
                datetime
            }

            /// <summary>
            /// Only the two datetime rows set this to bcd or binary. Every other row gets none
            /// through the seven-argument constructor.
            /// </summary>
            public enum tDateTimeType
            {
                none,
                bcd,
                binary
            }

            /// <summary>
            /// Register index of the first register. In BrilatoDevice_MemoryMap this row's bytes
            /// start at Addr * 2.
            /// </summary>
            public ushort Addr;
            public tPublicType PublicType;
            public tValueType ValueType;
            public tAccess Access;
            public int Length;
            public string StrName;
            /// <summary>
            /// Null for every row except F1Type and F2Type.
            /// </summary>
            public ListDescriptor List;
            public tDateTimeType DateTimeType;

            public Param(ushort addr, tPublicType publicType, tValueType valueType, tAccess access, int length, string strName, ListDescriptor list)
                : this(addr, publicType, valueType, access, length, strName, list, tDateTimeType.none)
            {
            }

            public Param(ushort addr, tPublicType publicType, tValueType valueType, tAccess access, int length, string strName, ListDescriptor list, tDateTimeType dateTimeType)
            {
                Addr = addr;
                PublicType = publicType;
                ValueType = valueType;
                Access = access;
                Length = length;
                StrName = strName;
                List = list;
                DateTimeType = dateTimeType;
            }
        }

        /// <summary>
        /// Lazily created by Get and then kept for the process.
        /// </summary>
        private static BrilatoDevice_ParamsDescr _instance;

        /// <summary>
        /// Kept in register order. Find returns the first match, so a second row with the same type
        /// or address would never be returned.
        /// </summary>
        private List<Param> _params = new List<Param>();

        public static BrilatoDevice_ParamsDescr Get()
        {
            if (_instance == null)
                _instance = new BrilatoDevice_ParamsDescr();
            return _instance;
        }

        /// <summary>
        /// The rows are contiguous, with each Addr plus Length / 2 giving the next Addr. For
        /// example, 7 + 4 / 2 = 9 and 10 + 8 / 2 = 14. The table covers registers 3 through 64,
        /// inside the 128 registers of the memory map.
        /// </summary>
        private BrilatoDevice_ParamsDescr()
        {
            Param.tAccess ro = Param.tAccess.readonlyaccess;
            Param.tAccess pass = Param.tAccess.passaccess;
            Param.tAccess key = Param.tAccess.keyaccess;
            // A shared object, so F1Type and F2Type reference the same list instance.
            ListDescriptor outputType = BrilatoDevice_Lists.Get().OutputType;

            // SerialNumber is the only read-only row.
            Add(3, Param.tPublicType.SerialNumber, Param.tValueType.uint32, ro, 4, StringProvider.BrilatoParameters_SerialNumber);
            Add(5, Param.tPublicType.DU, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_DU);
            Add(6, Param.tPublicType.MaxFlowInt, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_MaxFlowInt);
            // MaxFlowFloat takes registers 7..8, separate from MaxFlowInt at register 6.
            Add(7, Param.tPublicType.MaxFlowFloat, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_MaxFlowFloat);
            Add(9, Param.tPublicType.AccessLevel, Param.tValueType.uint16, pass, 2, StringProvider.BrilatoParameters_AccessLevel);
            Add(10, Param.tPublicType.UserPassword, Param.tValueType.chars, pass, 8, StringProvider.BrilatoParameters_UserPassword);
            // Built directly because Add always passes a null list.
            _params.Add(new Param(14, Param.tPublicType.F1Type, Param.tValueType.uint16, pass, 2, StringProvider.BrilatoParameters_F1Type, outputType));
            _params.Add(new Param(15, Param.tPublicType.F2Type, Param.tValueType.uint16, pass, 2, StringProvider.BrilatoParameters_F2Type, outputType));
            Add(16, Param.tPublicType.ImpulseWeight, Param.tValueType.float32, pass, 4, StringProvider.BrilatoParameters_ImpulseWeight);
            Add(18, Param.tPublicType.ImpulseWeightTemporary, Param.tValueType.float32, pass, 4, StringProvider.BrilatoParameters_ImpulseWeightTemporary);
            Add(20, Param.tPublicType.DischargeImitation, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_DischargeImitation);
            Add(22, Param.tPublicType.DiagnosticFlags, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticFlags);
            Add(24, Param.tPublicType.DiagnosticsMaskOff, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticsMaskOff);
            Add(26, Param.tPublicType.DiagnosticsMaskM, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticsMaskM);
            Add(28, Param.tPublicType.DiagnosticsMaskS, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticsMaskS);
            Add(30, Param.tPublicType.DiagnosticsMaskC, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticsMaskC);
            Add(32, Param.tPublicType.DiagnosticsMaskF, Param.tValueType.uint32, key, 4, StringProvider.BrilatoParameters_DiagnosticsMaskF);
            Add(34, Param.tPublicType.U1, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_U1);
            Add(36, Param.tPublicType.Q1, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_Q1);
            Add(38, Param.tPublicType.U2, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_U2);
            Add(40, Param.tPublicType.Q2, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_Q2);
            Add(42, Param.tPublicType.Zero, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_Zero);
            Add(44, Param.tPublicType.CutoffThreshold, Param.tValueType.float32, pass, 4, StringProvider.BrilatoParameters_CutoffThreshold);
            Add(46, Param.tPublicType.ShortcircuitThreshold, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_ShortcircuitThreshold);
            Add(48, Param.tPublicType.DirtThreshold, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_DirtThreshold);
            Add(50, Param.tPublicType.NoWaterThreshold, Param.tValueType.float32, key, 4, StringProvider.BrilatoParameters_NoWaterThreshold);
            Add(52, Param.tPublicType.ShortcircuitAdc, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_ShortcircuitAdc);
            Add(53, Param.tPublicType.Test500HzStart, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_Test500HzStart);
            Add(54, Param.tPublicType.Nakachka, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_Nakachka);
            Add(55, Param.tPublicType.InductorAndMeasurementTurnOff, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_InductorAndMeasurementTurnOff);
            Add(56, Param.tPublicType.ArchiveType, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_ArchiveType);
            Add(57, Param.tPublicType.CharsAfterDotI, Param.tValueType.uint16, key, 2, StringProvider.BrilatoParameters_CharsAfterDotI);
            Add(58, Param.tPublicType.ExtScreens, Param.tValueType.uint16, pass, 2, StringProvider.BrilatoParameters_ExtScreens);
            // Uses the eight-argument constructor because these rows need a date format. RTCBcd
            // spans registers 59..62, and RTCBin spans 63..64.
            _params.Add(new Param(59, Param.tPublicType.RTCBcd, Param.tValueType.datetime, key, 8, StringProvider.BrilatoParameters_RTCBcd, null, Param.tDateTimeType.bcd));
            _params.Add(new Param(63, Param.tPublicType.RTCBin, Param.tValueType.datetime, key, 4, StringProvider.BrilatoParameters_RTCBin, null, Param.tDateTimeType.binary));
        }

        /// <summary>
        /// Shorthand for rows with no value list and DateTimeType none.
        /// </summary>
        private void Add(ushort addr, Param.tPublicType publicType, Param.tValueType valueType, Param.tAccess access, int length, string strName)
        {
            _params.Add(new Param(addr, publicType, valueType, access, length, strName, null));
        }

        /// <summary>
        /// The shared row, or null when the type is not described.
        /// </summary>
        public Param GetParam(Param.tPublicType publicType)
        {
            return _params.Find(p => p.PublicType == publicType);
        }

        /// <summary>
        /// Matches only a row's start register. An address inside a multi-register row, such as 4
        /// (the second register of SerialNumber), returns null.
        /// </summary>
        public Param GetParam(ushort addr)
        {
            return _params.Find(p => p.Addr == addr);
        }
    }
}

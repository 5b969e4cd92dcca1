/*
 * Keeps the state read from one Brilato device: a version block, a memory map of 16-bit registers,
 * a permission flag and the last monitoring time. Parameter lookups copy entries from the shared
 * BrilatoDevice_ParamsDescr table and then adjust their access rights by device type and software
 * version from the version block. Typed getters decode values straight from the memory map bytes.
 * Clear resets all four pieces of state.
 */
using System;
using System.Collections.Generic;

namespace TalreVel.Brilato
{
    class BrilatoDevice_Data
    {
        bool _devicePermitted;
        public bool DevicePermitted
        {
            get { return _devicePermitted; }
            set { _devicePermitted = value; }
        }

        DateTime _lastMonitoringTime;
        public DateTime LastMonitoringTime
        {
            get { return _lastMonitoringTime; }
            set { _lastMonitoringTime = value; }
        }

    //All the data of brilato device there are placed in this structure
        BrilatoDevice_Version _version;
        internal BrilatoDevice_Version Version
        {
            get { return _version; }
        }
        /// <summary>
        /// The map is created here and the version in the constructor, so both are non-null for the
        /// object's whole lifetime, which Clear and the getters rely on.
        /// </summary>
        BrilatoDevice_MemoryMap _memoryMap = new BrilatoDevice_MemoryMap();
        public BrilatoDevice_MemoryMap MemoryMap
        {
            get 
            {
                return _memoryMap;
            }
        }

        public BrilatoDevice_Data()
        {
            _version = new BrilatoDevice_Version();
        }

        /// <summary>
        /// Clears the version and memory map objects in place rather than replacing them, so
        /// references handed out by Version and MemoryMap stay valid.
        /// </summary>
        public void Clear()
        {
            _version.Clear();
            _memoryMap.Clear();
            // Zero ticks equals DateTime.MinValue, which is the reset value for the monitoring
            // time.
            _lastMonitoringTime = new DateTime(0);
            _devicePermitted = false;
        }

        /// <summary>
        /// Tests only bit 0 of the status register: for example, 0x0003 gives true and 0x0002 gives
        /// false.
        /// </summary>
        public bool RTC_OnBoard()
        {
            if ((_version.StatusRegister & 0x0001) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null if the public type is unknown. Otherwise it builds a new Param from the
        /// found entry's fields, so the access changes made by CorrectAccess land on that new
        /// object and not on the entry held in the shared descriptor table.
        /// </summary>
        public BrilatoDevice_ParamsDescr.Param GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType publicType)
        {
            BrilatoDevice_ParamsDescr descr = BrilatoDevice_ParamsDescr.Get();
            BrilatoDevice_ParamsDescr.Param param = null;

            if ((param = descr.GetParam(publicType)) != null)
            {
                BrilatoDevice_ParamsDescr.Param newParam = new BrilatoDevice_ParamsDescr.Param(param.Addr, param.PublicType, param.ValueType, param.Access, param.Length, param.StrName, param.List, param.DateTimeType);
                CorrectAccess(newParam);
                return newParam;
            }

            return null;
        }

        /// <summary>
        /// Same as the overload above, but looks the entry up by register address.
        /// </summary>
        public BrilatoDevice_ParamsDescr.Param GetParam(ushort addr)
        {
            BrilatoDevice_ParamsDescr descr = BrilatoDevice_ParamsDescr.Get();
            BrilatoDevice_ParamsDescr.Param param = null;

            if ((param = descr.GetParam(addr)) != null)
            {
                BrilatoDevice_ParamsDescr.Param newParam = new BrilatoDevice_ParamsDescr.Param(param.Addr, param.PublicType, param.ValueType, param.Access, param.Length, param.StrName, param.List, param.DateTimeType);
                CorrectAccess(newParam);
                return newParam;
            }

            return null;
        }

        /// <summary>
        /// Two passes change param.Access. The first acts by public type and depends on device type
        /// or software version. The second acts only for device type 5901. Where a branch uses |=,
        /// flags are added to the existing access. Where it uses =, the access is replaced
        /// outright. Types that no branch names keep their original access.
        /// </summary>
        public void CorrectAccess(BrilatoDevice_ParamsDescr.Param param)
        {
            ushort devVersion = _version.SoftwareVersionInt;
            switch (param.PublicType)
            {
                case BrilatoDevice_ParamsDescr.Param.tPublicType.U1:
                case BrilatoDevice_ParamsDescr.Param.tPublicType.Q1:
                case BrilatoDevice_ParamsDescr.Param.tPublicType.U2:
                case BrilatoDevice_ParamsDescr.Param.tPublicType.Q2:
                case BrilatoDevice_ParamsDescr.Param.tPublicType.Zero:
                    {
                        // Device type 5901 gets only buttonaccess whatever its version. For other
                        // types, version 780 or above adds both flags, and version 779 or below
                        // leaves access unchanged.
                        if (_version.DeviceType == 5901)
                        {
                            param.Access |= BrilatoDevice_ParamsDescr.Param.tAccess.buttonaccess;
                        }
                        else if (devVersion >= 780)
                        {
                            param.Access |= (BrilatoDevice_ParamsDescr.Param.tAccess.keyaccess | BrilatoDevice_ParamsDescr.Param.tAccess.buttonaccess);
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.CharsAfterDotI:
                    {
                        if (_version.DeviceType == 5896 || _version.DeviceType == 5897)
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.passaccess;
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.ExtScreens:
                    {
                        if (devVersion >= 783)
                        {
                            param.Access |= (BrilatoDevice_ParamsDescr.Param.tAccess.keyaccess | BrilatoDevice_ParamsDescr.Param.tAccess.buttonaccess);
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticFlags:
                    {
                        // Only versions 780, 781 and 782 get the extra flag. Version 783 and above
                        // gets nothing here.
                        if (devVersion >= 780 && devVersion <= 782)
                        {
                            param.Access |= BrilatoDevice_ParamsDescr.Param.tAccess.buttonaccess;
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.RTCBcd:
                case BrilatoDevice_ParamsDescr.Param.tPublicType.RTCBin:
                    {
                        if (_version.DeviceType == 5896 || _version.DeviceType == 5897)
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.passaccess;
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.CutoffThreshold:
                    {
                        // From version 783 the access becomes keyaccess alone, and any other flags
                        // are dropped.
                        if (devVersion >= 783)
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.keyaccess;
                        }
                      break;
                    }
                case BrilatoDevice_ParamsDescr.Param.tPublicType.ImpulseWeightTemporary:
                    {
                        if (_version.DeviceType == 5896)
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.passaccess;
                        }
                      break;
                    }
           };

            // None of these types appears in the first switch, so for 5901 these assignments fully
            // decide the access of the listed types.
            if (_version.DeviceType == 5901)
            {
                switch (param.PublicType)
                {
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.ShortcircuitThreshold:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DirtThreshold:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.NoWaterThreshold:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.Test500HzStart:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DischargeImitation:
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.passaccess;
                            break;
                        }
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.Nakachka:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskM:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskS:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskC:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskF:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.InductorAndMeasurementTurnOff:
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.ShortcircuitAdc:
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.buttonaccess;
                            break;
                        }
                    case BrilatoDevice_ParamsDescr.Param.tPublicType.ArchiveType:
                        {
                            param.Access = BrilatoDevice_ParamsDescr.Param.tAccess.readonlyaccess;
                            break;
                        }
                };
            }
        }

        /// <summary>
        /// addr counts 16-bit registers, so the byte offset is addr * 2. For example, addr 10 reads
        /// bytes 20 and 21. BitConverter uses the machine's byte order, and an offset past the end
        /// of the map throws.
        /// </summary>
        public UInt16 GetUInt16(ushort addr)
        {
            return BitConverter.ToUInt16(_memoryMap.MemoryMap, addr * 2);
        }

        public Int16 GetSInt16(ushort addr)
        {
            return BitConverter.ToInt16(_memoryMap.MemoryMap, addr * 2);
        }

        /// <summary>
        /// Reads four bytes starting at register addr, so the value spans registers addr and addr +
        /// 1.
        /// </summary>
        public UInt32 GetUInt32(ushort addr)
        {
            return BitConverter.ToUInt32(_memoryMap.MemoryMap, addr * 2);
        }

        public Int32 GetSInt32(ushort addr)
        {
            return BitConverter.ToInt32(_memoryMap.MemoryMap, addr * 2);
        }

        public float GetFloat(ushort addr)
        {
            return BitConverter.ToSingle(_memoryMap.MemoryMap, addr * 2);
        }

        /// <summary>
        /// Spans four consecutive registers starting at addr, that is, eight bytes.
        /// </summary>
        public double GetDouble(ushort addr)
        {
            return BitConverter.ToDouble(_memoryMap.MemoryMap, addr * 2);
        }
    }
}

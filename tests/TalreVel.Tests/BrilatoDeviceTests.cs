/*
 * Drives BrilatoDevice against two meters whose registers are given as SerialFixture maps and
 * reached through their ports, and checks the access that the parameter table reports.
 * ReadAsTheWindowDoes identifies a meter and reads its type and version first, and those two
 * values choose between the float and the integer MaxFlow register. Write posts a write request,
 * runs the write loop once and returns what the WritingCompleted event reported.
 * BrilatoDeviceAccessTests needs no port: it sets a version on a fresh BrilatoDevice_Data and
 * reads the access that GetParam gives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonNamespace;
using Communications;
using TalreVel.Brilato;
using Xunit;
using tAccess = TalreVel.Brilato.BrilatoDevice_ParamsDescr.Param.tAccess;
using tPublicType = TalreVel.Brilato.BrilatoDevice_ParamsDescr.Param.tPublicType;

namespace TalreVel.Tests
{
    /// <summary>
    /// A meter of generation 1 (firmware 783): serial 123456, Du 50, MaxFlow 72.5 as a float,
    /// AccessLevel 2 and an empty user password; it holds no register past 13.
    /// </summary>
    public class Generation1Meter : SerialFixture
    {
        /// <summary>
        /// Each pair is register=value. Register 0 holds the device type and register 1 the
        /// firmware version, which the read test expects back as 5896 and 7.83. Registers 9 to 13
        /// are the ones the write test reads back.
        /// </summary>
        public Generation1Meter() : base("0=5896 1=783 2=0 3=0xE240 4=1 5=50 6=72 7=0 8=0x4291 9=2 10=0 11=0 12=0 13=0")
        {
        }
    }

    /// <summary>
    /// A meter of generation 0 (firmware 782): serial 123457, Du 80, MaxFlow 180 as an integer
    /// and no float MaxFlow register.
    /// </summary>
    public class Generation0Meter : SerialFixture
    {
        /// <summary>
        /// The map stops at register 6, so a read of any higher register, such as the float
        /// MaxFlow, cannot be answered by this meter.
        /// </summary>
        public Generation0Meter() : base("0=5889 1=782 2=0 3=0xE241 4=1 5=80 6=180")
        {
        }
    }

    /// <summary>
    /// xUnit builds both fixtures once and shares them across the class's tests, so each test opens
    /// its own channel on a fixture port and closes it in finally.
    /// </summary>
    public class BrilatoDeviceTests : IClassFixture<Generation1Meter>, IClassFixture<Generation0Meter>
    {
        private const CommunicationParams.tProtocol P2P = CommunicationParams.tProtocol.hart_peer_to_peer;
        private readonly Generation1Meter _meter1;
        private readonly Generation0Meter _meter0;

        public BrilatoDeviceTests(Generation1Meter meter1, Generation0Meter meter0)
        {
            _meter1 = meter1;
            _meter0 = meter0;
        }

        /// <summary>
        /// A device on the channel of the port, addressed as the window addresses the meter.
        /// </summary>
        private static BrilatoDevice Connect(string port, out CommunicationChannel channel)
        {
            channel = new CommunicationChannel(null);
            // Opening has to succeed, or every later request would fail with a less telling error.
            Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.Open(port));
            // Requests go to the fixture's HART address, the one the meter answers to.
            channel.CommunicationProtocol.HartID = SerialFixture.MeterAddress;
            BrilatoDevice brilato = new BrilatoDevice(channel.CommunicationProtocol, new CommunicationParams());
            brilato.ResetStateMachine();
            return brilato;
        }

        private static void Read(BrilatoDevice brilato, tPublicType type)
        {
            BrilatoDevice_ParamsDescr.Param param = brilato.Data.GetParam(type);
            // Length counts bytes and ReadDataDiapason counts 16-bit registers, so the 8-byte
            // password is read as 4 registers. Integer division drops the last byte of an odd
            // Length.
            Assert.Equal(ILoggerDescription.TypeError.no_error, brilato.ReadDataDiapason(param.Addr, (uint)(param.Length / 2), P2P));
        }

        /// <summary>
        /// The reads of WindowCategoriesHARTCalibration.ReadSerialAndDuAndMaxFlow.
        /// </summary>
        private static string ReadAsTheWindowDoes(string port)
        {
            CommunicationChannel channel;
            BrilatoDevice brilato = Connect(port, out channel);
            try
            {
                // The meter is identified first. Then three registers from 0 are read, so that
                // GetDeviceType and GetSoftwareVersion have data to decode before the generation
                // is chosen.
                Assert.Equal(ILoggerDescription.TypeError.no_error, brilato.IdentifyModbusOverHARTFunction(P2P));
                Assert.Equal(ILoggerDescription.TypeError.no_error, brilato.ReadDataDiapason(0, 3, P2P));
                UInt16 devtype = brilato.GetDeviceType();
                UInt16 version = brilato.GetSoftwareVersion();
                Read(brilato, tPublicType.SerialNumber);
                Read(brilato, tPublicType.DU);
                float maxFlow;
                // For the fixtures, type 5896 with firmware 783 gives generation 1 and takes the
                // float register. Type 5889 with 782 gives 0 and takes the integer register,
                // because its map has no float one.
                if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
                {
                    Read(brilato, tPublicType.MaxFlowFloat);
                    maxFlow = brilato.GetMaxFlowFloat();
                }
                else
                {
                    Read(brilato, tPublicType.MaxFlowInt);
                    maxFlow = brilato.GetMaxFlowInt();
                }
                // The invariant culture keeps a decimal point in 72.5 whatever the thread culture
                // is. Format_Version turns 783 into 7.83.
                return string.Format("{0} {1} {2} {3} {4}", devtype, brilato.Format_Version(version), brilato.GetSerial(), brilato.GetDU(), maxFlow.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            finally
            {
                // Closing in finally frees the shared fixture port even after a failed assertion,
                // so the next test can open it.
                channel.CommPort.Close();
            }
        }

        [Fact]
        public void ReadsTypeVersionSerialDuAndMaxFlow_FloatFromGeneration1IntegerBefore()
        {
            // Both meters go through the same code path, so the assertions show that the
            // generation check picks the right register for each.
            Assert.Equal("5896 7.83 123456 50 72.5", ReadAsTheWindowDoes(_meter1.MeterPort));
            Assert.Equal("5889 7.82 123457 80 180", ReadAsTheWindowDoes(_meter0.MeterPort));
        }

        /// <summary>
        /// Writes the values as the window does and returns the writes the notification left.
        /// </summary>
        private List<BrilatoDevice.BrilatoDevice_WriteData> Write(BrilatoDevice brilato, ILoggerDescription.TypeError expected, params BrilatoDevice.BrilatoDevice_WriteData[] values)
        {
            // Filled by the handler so that the test can check that the event names the request's
            // Sender and returns the writes left undone.
            object caller = null;
            List<BrilatoDevice.BrilatoDevice_WriteData> left = null;
            BrilatoDevice.BrilatoDevice_WriteDataParams request = new BrilatoDevice.BrilatoDevice_WriteDataParams();
            request.Sender = this;
            request.Params4Write.AddRange(values);
            brilato.WritingCompleted += (sender, paramsLeft) => { caller = sender; left = paramsLeft; };
            brilato.Params4WriteWork = request;
            // The assertions that follow rely on WorkLoop_WriteParams raising WritingCompleted
            // within this one call and handling the whole request in it.
            Assert.Equal(expected, brilato.WorkLoop_WriteParams());
            Assert.Same(this, caller);
            return left;
        }

        [Fact]
        public void WritesAccessLevelAndUserPassword_AWriteTheMeterRefusesIsReportedAndLeftNotWritten()
        {
            CommunicationChannel channel;
            BrilatoDevice brilato = Connect(_meter1.MeterPort, out channel);
            try
            {
                // Both writes are accepted, so the list of writes left is empty and the status is
                // no_error.
                Assert.Empty(Write(brilato, ILoggerDescription.TypeError.no_error,
                    new BrilatoDevice.BrilatoDevice_WriteData(brilato.Data.GetParam(tPublicType.AccessLevel), (UInt16)0),
                    new BrilatoDevice.BrilatoDevice_WriteData(brilato.Data.GetParam(tPublicType.UserPassword), Encoding.ASCII.GetBytes("pass12"))));
                // Registers 9 to 13 are read back: 9 holds AccessLevel and 10 to 13 the password.
                // The password starts at byte 20 of the memory map (register 10 × 2 bytes) and its
                // six characters are padded to eight bytes with zeros.
                Assert.Equal(ILoggerDescription.TypeError.no_error, brilato.ReadDataDiapason(9, 5, P2P));
                Assert.Equal(0, brilato.Data.GetUInt16(9));
                Assert.Equal("pass12\0\0", Encoding.ASCII.GetString(brilato.Data.MemoryMap.MemoryMap, 20, 8));

                // The meter holds no F1 output type register: it answers Modbus exception 2.
                BrilatoDevice.BrilatoDevice_WriteData f1 = new BrilatoDevice.BrilatoDevice_WriteData(brilato.Data.GetParam(tPublicType.F1Type), (UInt16)8);
                // The refused write comes back as the only entry of the list left unwritten, and
                // the loop returns logicerror_error rather than no_error.
                Assert.Equal(new[] { f1 }, Write(brilato, ILoggerDescription.TypeError.logicerror_error, f1));
                // The last error text is the localized message for an illegal data address.
                Assert.Equal(StringProvider.GetString(StringProvider.ModbusException_IllegalDataAddress), brilato.GetStrLastError());
            }
            finally
            {
                channel.CommPort.Close();
            }
        }
    }

    public class BrilatoDeviceAccessTests
    {
        private static tAccess Access(ushort devtype, ushort version, tPublicType type)
        {
            // Each call builds its own data object, so the version set for one case cannot carry
            // into the next.
            BrilatoDevice_Data data = new BrilatoDevice_Data();
            data.Version.DeviceType = devtype;
            data.Version.SoftwareVersionInt = version;
            return data.GetParam(type).Access;
        }

        [Fact]
        public void GetParam_CorrectsTheAccessByFirmwareVersionAndDeviceType()
        {
            // tAccess values are combined with |, and each assertion compares the whole set of
            // flags, not single bits.
            tAccess keyButton = tAccess.keyaccess | tAccess.buttonaccess;
            // U1 gains key and button access from firmware 780; type 5901 only button access.
            Assert.Equal(tAccess.keyaccess, Access(5889, 779, tPublicType.U1));
            Assert.Equal(keyButton, Access(5889, 780, tPublicType.U1));
            Assert.Equal(keyButton, Access(5901, 779, tPublicType.U1));
            // Diagnostic flags gain button access from 780 to 782 only.
            Assert.Equal(tAccess.keyaccess, Access(5889, 779, tPublicType.DiagnosticFlags));
            Assert.Equal(keyButton, Access(5889, 782, tPublicType.DiagnosticFlags));
            Assert.Equal(tAccess.keyaccess, Access(5889, 783, tPublicType.DiagnosticFlags));
            // From 783 the extra screens add key and button access; the cutoff threshold becomes key access only.
            Assert.Equal(tAccess.passaccess, Access(5889, 782, tPublicType.ExtScreens));
            Assert.Equal(tAccess.passaccess | keyButton, Access(5889, 783, tPublicType.ExtScreens));
            Assert.Equal(tAccess.passaccess, Access(5889, 782, tPublicType.CutoffThreshold));
            Assert.Equal(tAccess.keyaccess, Access(5889, 783, tPublicType.CutoffThreshold));
            // The shared table keeps its own access.
            Assert.Equal(tAccess.keyaccess, BrilatoDevice_ParamsDescr.Get().GetParam(tPublicType.U1).Access);
        }

        [Fact]
        public void GetParam_ByAddressKeepsTheDateTimeTypeOfTheClock()
        {
            BrilatoDevice_Data data = new BrilatoDevice_Data();
            BrilatoDevice_ParamsDescr.Param byType = data.GetParam(tPublicType.RTCBcd);
            // The clock is found by type only to get its address. The lookup by that address must
            // return a Param whose DateTimeType is still bcd.
            Assert.Equal(BrilatoDevice_ParamsDescr.Param.tDateTimeType.bcd, data.GetParam(byType.Addr).DateTimeType);
        }
    }
}

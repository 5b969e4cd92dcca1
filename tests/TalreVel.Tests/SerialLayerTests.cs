using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommonNamespace;
using Communications;
using Xunit;

namespace TalreVel.Tests
{
    /// <summary>
    /// Two pty pairs made by socat: on one the flowmeter stand-in answers, on the other the test
    /// plays the meter itself through a CommPortClass.
    /// </summary>
    public class SerialFixture : IDisposable
    {
        public static readonly byte[] MeterAddress = { CommunicationParams.HART_BRILATO_ID[0], CommunicationParams.HART_BRILATO_ID[1], 0x00, 0x00, 0x01 };
        public readonly string MeterPort;
        public readonly string BarePort;
        /// <summary>
        /// The test's own end of the second pty pair, opened in the constructor. Tests write meter
        /// replies through it.
        /// </summary>
        internal readonly CommPortClass BareMeter = new CommPortClass(null);
        private readonly List<Process> _processes = new List<Process>();
        private readonly string _tmp;
        /// <summary>
        /// Together with the process id, keeps the temp link paths of each fixture instance
        /// distinct.
        /// </summary>
        private static int _instances;

        /// <summary>
        /// Register 0 = 5889 = 0x1701, register 1 = 0x0203 and register 2 = 7. The HART test reads
        /// these back as 17 01 02 03 00 07.
        /// </summary>
        public SerialFixture() : this("0=5889 1=0x0203 2=7")
        {
        }

        /// <summary>
        /// registers: the stand-in's register image, "REG=VALUE ...".
        /// </summary>
        protected SerialFixture(string registers)
        {
            string tmp = _tmp = Path.Combine(Path.GetTempPath(), "talrevel-" + Environment.ProcessId + "-" + Interlocked.Increment(ref _instances) + "-");
            MeterPort = tmp + "program";
            BarePort = tmp + "bare-program";
            // raw,echo=0 passes bytes unchanged in both directions. Each pair links a "meter" end
            // and a "program" end under the same prefix.
            Start("socat", "-d -d pty,raw,echo=0,link=" + tmp + "meter pty,raw,echo=0,link=" + MeterPort, null);
            Start("socat", "-d -d pty,raw,echo=0,link=" + tmp + "bare-meter pty,raw,echo=0,link=" + BarePort, null);
            // Waits at most 100 × 50 ms = 5 s for socat to create both link files.
            for (int i = 0; i < 100 && !(File.Exists(MeterPort) && File.Exists(BarePort)); i++)
                Thread.Sleep(50);

            string dir = AppContext.BaseDirectory.TrimEnd('/');
            string config = Path.GetFileName(Path.GetDirectoryName(dir));
            while (!File.Exists(Path.Combine(dir, "TalreVel.sln")))
                dir = Path.GetDirectoryName(dir);
            string standIn = Path.Combine(dir, "stubs/FlowmeterStandIn/bin", config, "net10.0/FlowmeterStandIn.dll");
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Start("dotnet", standIn + " " + tmp + "meter id=000001 " + registers, ready);
            // The 30 s allows for the dotnet host to start.
            Assert.True(ready.Wait(30000), "the flowmeter stand-in did not start");
            Assert.Equal(ILoggerDescription.TypeError.no_error, BareMeter.Open(tmp + "bare-meter"));
        }

        private void Start(string file, string args, ManualResetEventSlim ready)
        {
            // Both streams are redirected and read asynchronously. Standard error is read and
            // discarded so that a full pipe cannot stall a child process.
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true };
            Process p = Process.Start(psi);
            // Any output line sets ready. The socat processes pass null, so their output is only
            // drained.
            p.OutputDataReceived += (s, e) => { if (ready != null) ready.Set(); };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            _processes.Add(p);
        }

        /// <summary>
        /// Closes the test's port before killing each process tree and waiting for it, then removes
        /// the four link paths.
        /// </summary>
        public void Dispose()
        {
            BareMeter.Close();
            foreach (Process p in _processes)
            {
                if (!p.HasExited)
                    p.Kill(true);
                p.WaitForExit();
            }
            foreach (string link in new[] { "meter", "program", "bare-meter", "bare-program" })
                File.Delete(_tmp + link);
        }
    }

    /// <summary>
    /// Records only the direction of each logged data exchange, with true for outgoing.
    /// </summary>
    class ExchangeLog : ILogger
    {
        public List<bool> Directions = new List<bool>();
        public void OnException(ILoggerDescription.ExceptionSource source, string message) { }
        public void OnInformation(ILoggerDescription.ExceptionSource source, string message) { }
        public void OnDataExchange(string header, byte[] buffer, int offset, int count, bool isOut) { Directions.Add(isOut); }
        public void OnConnectionsStatusChanged(ILoggerDescription.ConnectionStatus status) { }
        public void OnWriting(bool active) { }
    }

    public class SerialLayerTests : IClassFixture<SerialFixture>
    {
        private readonly SerialFixture _f;

        public SerialLayerTests(SerialFixture f)
        {
            _f = f;
        }

        /// <summary>
        /// Builds a Modbus request for unit 1, function 3, from register 0 for regs registers. The
        /// count occupies a single byte and the two trailing bytes are left zero.
        /// </summary>
        private static Buffers ReadRequest(ushort regs)
        {
            Buffers buf = new Buffers();
            byte[] req = { 1, 3, 0, 0, 0, (byte)regs, 0, 0 };
            Array.Copy(req, buf.TxBuffer, req.Length);
            buf.TxLength = req.Length;
            return buf;
        }

        /// <summary>
        /// Runs body on a channel opened on port, addressed to the stand-in's meter.
        /// </summary>
        private static void WithChannel(string port, ILogger logger, Action<CommunicationChannel> body)
        {
            // The port is closed in finally, so a failed assert still leaves it free for the next
            // test.
            CommunicationChannel channel = new CommunicationChannel(logger);
            Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.Open(port));
            // Transactions are addressed to the fixture's meter unless a test replaces the
            // address.
            channel.CommunicationProtocol.HartID = SerialFixture.MeterAddress;
            try
            {
                body(channel);
            }
            finally
            {
                channel.CommPort.Close();
            }
        }

        /// <summary>
        /// Every read here goes through the HART peer-to-peer transport.
        /// </summary>
        private static ILoggerDescription.TypeError Read(CommunicationChannel channel, Buffers buf, int msTimeout, ref string err)
        {
            return channel.CommunicationProtocol.Transaction(buf, msTimeout, CommunicationParams.tProtocol.hart_peer_to_peer, ref err);
        }

        [Fact]
        public void HartIdThenModbusCarriedInHart_ReadsTheMetersRegisters()
        {
            ExchangeLog log = new ExchangeLog();
            WithChannel(_f.MeterPort, log, channel =>
            {
                // Command 0 in a short frame, as the calibration window sends it.
                byte[] cmd0 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 2, 0x80, 0, 0, 0x82 };
                byte[] reply = new byte[0x400];
                int n = 0;
                bool stop = false;
                channel.CommPort.SetTimeouts(CommunicationParams.HART_READ_TIMEOUT, 0, 2000, 0, 10000);
                Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.WriteData(cmd0, 0, cmd0.Length));
                Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.ReadAnyData(reply, 0, reply.Length, 2000, ref n, ref stop));
                // The expected length is 5 preambles, a 4-byte short-frame header, 2 status bytes,
                // 22 data bytes and the checksum. Data therefore starts at index 11, so the
                // address is taken from data bytes 1–2 and 9–11.
                Assert.Equal(5 + 4 + 2 + 22 + 1, n);
                byte[] hartId = { reply[12], reply[13], reply[20], reply[21], reply[22] };
                Assert.Equal(SerialFixture.MeterAddress, hartId);

                // The address read from the command 0 reply drives the next transaction and must
                // equal the fixture's address.
                channel.CommunicationProtocol.HartID = hartId;
                Buffers buf = ReadRequest(3);
                string err = "";
                Assert.Equal(ILoggerDescription.TypeError.no_error, Read(channel, buf, 2000, ref err));
                // The 11 bytes are unit, function and byte count 6, then three 2-byte registers,
                // then the 2-byte CRC.
                Assert.Equal(11, buf.RxLength);
                Assert.Equal(new byte[] { 1, 3, 6, 0x17, 0x01, 0x02, 0x03, 0x00, 0x07 }, buf.RxBuffer[0..9]);
                // The log holds exactly one write followed by one read.
                Assert.Equal(new List<bool> { true, false }, log.Directions);
            });
        }

        [Fact]
        public void NoAnswer_EndsInTimeoutAfterTheTimeout()
        {
            // Nothing answers on the bare pair during this test, so the read can only end by
            // timeout.
            WithChannel(_f.BarePort, null, channel =>
            {
                string err = "";
                Stopwatch sw = Stopwatch.StartNew();
                Assert.Equal(ILoggerDescription.TypeError.timeout_error, Read(channel, ReadRequest(1), 300, ref err));
                // The elapsed time must reach the 300 ms timeout, with headroom up to 1.5 s.
                Assert.InRange(sw.ElapsedMilliseconds, 300, 1500);
            });
        }

        [Fact]
        public void StopOrCloseFromAnotherThread_EndsAWaitingTransactionInCommError()
        {
            WithChannel(_f.BarePort, null, channel =>
            {
                string err = "";
                Stopwatch sw = Stopwatch.StartNew();
                // The 10 s timeout means only Stop or Close can end the wait within the 5 s
                // checked below.
                Task<ILoggerDescription.TypeError> t = Task.Run(() => Read(channel, ReadRequest(1), 10000, ref err));
                // Gives the transaction time to start waiting before it is interrupted.
                Thread.Sleep(300);
                channel.Stop = true;
                Assert.Equal(ILoggerDescription.TypeError.commerror_error, t.Result);
                Assert.Equal(StringProvider.GetString("CommPort_Stopped"), err);

                // Stop is cleared before the second run so that only closing the port can end it.
                channel.Stop = false;
                t = Task.Run(() => Read(channel, ReadRequest(1), 10000, ref err));
                Thread.Sleep(300);
                channel.CommPort.Close();
                Assert.Equal(ILoggerDescription.TypeError.commerror_error, t.Result);
                Assert.True(sw.ElapsedMilliseconds < 5000);
                // The next run opens the same port again.
                Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.Open(_f.BarePort));
            });
        }

        /// <summary>
        /// The test answers as the meter: one register carried in HART, with a good or a bad CRC.
        /// </summary>
        private void AnswerOnce(bool goodCrc)
        {
            // The reply copies the 5 address bytes that follow the request's 5 preambles and
            // delimiter. It then adds the function code, a byte count of the Modbus bytes plus 2
            // status bytes, two zero status bytes and the Modbus payload.
            byte[] req = ReadOnBareMeter(5000);
            byte[] modbus = { 1, 3, 2, 0x12, 0x34, 0, 0 };
            // The CRC over the first 5 bytes is stored low byte first. A bad CRC is made by
            // flipping the lowest bit of the high byte.
            ushort crc = CheckSumm.Crc16DDD(modbus, 5);
            modbus[5] = (byte)crc;
            modbus[6] = (byte)((crc >> 8) ^ (goodCrc ? 0 : 1));
            List<byte> reply = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, CommunicationParams.HART_SLAVE };
            reply.AddRange(new ArraySegment<byte>(req, 6, 5));
            reply.AddRange(new byte[] { CommunicationParams.HART_BRILATO_FUNCTION_LEGAL, (byte)(modbus.Length + 2), 0, 0 });
            reply.AddRange(modbus);
            byte check = 0;
            // The checksum is the XOR of every byte from the delimiter onward, skipping the
            // preambles.
            for (int i = 5; i < reply.Count; i++)
                check ^= reply[i];
            reply.Add(check);
            Assert.Equal(ILoggerDescription.TypeError.no_error, _f.BareMeter.WriteData(reply.ToArray(), 0, reply.Count));
        }

        /// <summary>
        /// Reads what earlier tests left unanswered on the test's meter end, then what the program
        /// sends next.
        /// </summary>
        private byte[] ReadOnBareMeter(int msTimeout)
        {
            byte[] req = new byte[0x400];
            int n = 0;
            bool stop = false;
            // The result code is ignored. Whatever arrived within the timeout is returned,
            // possibly nothing.
            _f.BareMeter.ReadAnyData(req, 0, req.Length, msTimeout, ref n, ref stop);
            return req[0..n];
        }

        [Fact]
        public void ReplyWithBadCrc_IsNotAccepted()
        {
            // A short read empties the bare pair, so the answering task sees only this test's
            // request.
            ReadOnBareMeter(100);
            WithChannel(_f.BarePort, null, channel =>
            {
                string err = "";
                Task meter = Task.Run(() => AnswerOnce(false));
                // The reply with the bad CRC is rejected, so the transaction keeps waiting and
                // ends by timeout after 1 s.
                Assert.Equal(ILoggerDescription.TypeError.timeout_error, Read(channel, ReadRequest(1), 1000, ref err));
                meter.Wait();

                meter = Task.Run(() => AnswerOnce(true));
                Buffers buf = ReadRequest(1);
                Assert.Equal(ILoggerDescription.TypeError.no_error, Read(channel, buf, 3000, ref err));
                meter.Wait();
                // The register value is big-endian: 0x12, 0x34.
                Assert.Equal(0x1234, (buf.RxBuffer[3] << 8) | buf.RxBuffer[4]);
            });
        }

        [Fact]
        public void ModbusRtuWriteOfOneRegister_AcceptsTheReplyThatEqualsTheRequest()
        {
            ReadOnBareMeter(100);
            WithChannel(_f.BarePort, null, channel =>
            {
                Buffers buf = new Buffers();
                // Writes 0x1234 to register 4 with function 6. The CRC is stored low byte first.
                byte[] req = { 1, 6, 0, 4, 0x12, 0x34, 0, 0 };
                ushort crc = CheckSumm.Crc16(req, 6);
                req[6] = (byte)crc;
                req[7] = (byte)(crc >> 8);
                Array.Copy(req, buf.TxBuffer, req.Length);
                buf.TxLength = req.Length;
                // Echoes the request back unchanged, which is the reply expected for a
                // single-register write.
                Task meter = Task.Run(() =>
                {
                    byte[] got = ReadOnBareMeter(5000);
                    _f.BareMeter.WriteData(got, 0, got.Length);
                });
                string err = "";
                ILoggerDescription.TypeError res = channel.CommunicationProtocol.Transaction(buf, 2000, CommunicationParams.tProtocol.modbusrtu, ref err);
                meter.Wait();
                Assert.Equal(ILoggerDescription.TypeError.no_error, res);
                // The received frame must equal the request, CRC included.
                Assert.Equal(req, buf.RxBuffer[0..8]);
            });
        }

        [Fact]
        public void FindModem_TriesAgainAfterAGarbledAnswer()
        {
            ReadOnBareMeter(100);
            WithChannel(_f.BarePort, null, channel =>
            {
                ModemInitter modem = new ModemInitter();
                modem.SetCommPortClass(channel.CommPort);
                // The first probe gets three garbled bytes and only the second gets "\r\nOK\r\n",
                // so success needs a retry.
                Task meter = Task.Run(() =>
                {
                    ReadOnBareMeter(5000);
                    _f.BareMeter.WriteData(new byte[] { 0x8F, 0xF3, 0x1C }, 0, 3);
                    ReadOnBareMeter(5000);
                    _f.BareMeter.WriteData(System.Text.Encoding.ASCII.GetBytes("\r\nOK\r\n"), 0, 6);
                });
                bool quit = false;
                ILoggerDescription.TypeError res = modem.FindModem(channel.CommPort.ComBaudRate, ref quit);
                meter.Wait();
                Assert.Equal(ILoggerDescription.TypeError.no_error, res);
            });
        }

        [Fact]
        public void ReadAnyData_ReturnsAReplyWrittenInTwoPartsInOneCall()
        {
            WithChannel(_f.BarePort, null, channel =>
            {
                channel.CommPort.SetTimeouts(300, 0, 2000, 0, 10000);
                // The 50 ms gap between the two writes must not end the read early.
                Task meter = Task.Run(() =>
                {
                    _f.BareMeter.WriteData(new byte[] { 1, 2, 3 }, 0, 3);
                    Thread.Sleep(50);
                    _f.BareMeter.WriteData(new byte[] { 4, 5 }, 0, 2);
                });
                byte[] buf = new byte[16];
                int n = 0;
                bool stop = false;
                Assert.Equal(ILoggerDescription.TypeError.no_error, channel.CommPort.ReadAnyData(buf, 0, buf.Length, 2000, ref n, ref stop));
                meter.Wait();
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, buf[0..n]);
            });
        }

        [Fact]
        public void CheckSums_GiveTheModbusCrcTheArcCrcAndTheAsciiLrc()
        {
            // The Modbus CRC here is 0xCB05, sent low byte first as 05 CB. 0xBB3D is the
            // CRC-16/ARC check value of "123456789". The LRC is the two's complement of the byte
            // sum: 0x01 + 0x03 + 0x0A = 0x0E, and 0x100 − 0x0E = 0xF2.
            byte[] rtu = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x03 };
            ushort crc = CheckSumm.Crc16(rtu, rtu.Length);
            Assert.Equal(new byte[] { 0x05, 0xCB }, new byte[] { (byte)crc, (byte)(crc >> 8) });
            Assert.Equal(0xBB3D, CheckSumm.Crc16DDD(System.Text.Encoding.ASCII.GetBytes("123456789"), 9));
            // ":01030000000AF2": the LRC of 01 03 00 00 00 0A is F2.
            Assert.Equal(0xF2, CheckSumm.Crc(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A }, 6));
        }
    }
}

// Stand-in for a Brilato flowmeter with its HART modem, for use where no meter is connected.
// It listens on a serial device path (a pty made by socat, or a real port) at 1200 baud 8O1 and
// answers, without echo and in one burst per reply, the HART commands the program sends: 0 (short
// frame), 13, 14, 15, 35, 40, 45, 46, and Modbus RTU reads (3) and writes (16) carried in
// HART_BRILATO_FUNCTION_LEGAL over the register image given on the command line.
//
//   dotnet FlowmeterStandIn.dll PORT [id=HHHHHH] [max=FLOAT] [REG=VALUE ...]
//
// id: the meter's 3-byte device id in hex (default 000001), the last three bytes of its long
// address after HART_BRILATO_ID. max: the upper sensor limit returned by command 14 and the
// initial upper range value (default 100). REG=VALUE: holding register REG (decimal) holds the
// 16-bit VALUE (decimal or 0x-hex); Modbus requests touching any other register get exception 2.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using Communications;

namespace FlowmeterStandIn
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: FlowmeterStandIn PORT [id=HHHHHH] [max=FLOAT] [REG=VALUE ...]");
                return 2;
            }
            Flowmeter meter = new Flowmeter();
            for (int i = 1; i < args.Length; i++)
                meter.SetOption(args[i]);

            SerialPort port = new SerialPort(args[0], 1200, Parity.Odd, 8, StopBits.One);
            try
            {
                port.Open();
            }
            catch (ArgumentException)
            {
                // A pseudo-terminal reopened keeps no parity.
                port.Parity = Parity.None;
                port.Open();
            }
            Console.WriteLine("Flowmeter stand-in on {0}", args[0]);
            List<byte> rx = new List<byte>();
            byte[] buf = new byte[512];
            byte[] frame;
            byte[] reply;
            while (true)
            {
                int n = port.Read(buf, 0, buf.Length);
                for (int i = 0; i < n; i++)
                    rx.Add(buf[i]);
                while ((frame = Flowmeter.TakeFrame(rx)) != null)
                {
                    reply = meter.Answer(frame);
                    Console.WriteLine("<- {0}", BitConverter.ToString(frame));
                    if (reply == null)
                        continue;
                    Console.WriteLine("-> {0}", BitConverter.ToString(reply));
                    port.Write(reply, 0, reply.Length);
                }
            }
        }
    }

    class Flowmeter
    {
        private const byte SOFTWARE_REVISION = 10;
        private const byte RESPONSE_NOT_IMPLEMENTED = 64;

        private byte[] _address = new byte[5];
        private Dictionary<int, ushort> _registers = new Dictionary<int, ushort>();
        private float _upperSensorLimit = 100;
        private byte _rangeUnits = 19;
        private float _upperRange = 100;
        private float _lowerRange = 0;

        public Flowmeter()
        {
            Array.Copy(CommunicationParams.HART_BRILATO_ID, _address, 2);
            _address[4] = 1;
        }

        public void SetOption(string arg)
        {
            string[] kv = arg.Split('=');
            if (kv[0] == "id")
            {
                int id = int.Parse(kv[1], NumberStyles.HexNumber);
                _address[2] = (byte)(id >> 16);
                _address[3] = (byte)(id >> 8);
                _address[4] = (byte)id;
            }
            else if (kv[0] == "max")
            {
                _upperSensorLimit = _upperRange = float.Parse(kv[1], CultureInfo.InvariantCulture);
            }
            else
            {
                _registers[int.Parse(kv[0])] = kv[1].StartsWith("0x") ? Convert.ToUInt16(kv[1].Substring(2), 16) : ushort.Parse(kv[1]);
            }
        }

        /// <summary>
        /// Removes and returns the next whole request (delimiter to check byte) from rx, dropping
        /// bytes that start no frame; null while the request is incomplete.
        /// </summary>
        public static byte[] TakeFrame(List<byte> rx)
        {
            while (true)
            {
                int i = 0;
                while (i < rx.Count && rx[i] == 0xFF)
                    i++;
                if (i == rx.Count)
                    return null;
                if (i < 2 || (rx[i] != 2 && rx[i] != CommunicationParams.HART_MASTER))
                {
                    rx.RemoveRange(0, i + 1);
                    continue;
                }
                int countPos = i + ((rx[i] == 2) ? 1 : 5) + 2;
                if (rx.Count <= countPos || rx.Count < countPos + rx[countPos] + 2)
                    return null;
                int end = countPos + rx[countPos] + 2;
                byte[] frame = rx.GetRange(i, end - i).ToArray();
                rx.RemoveRange(0, end);
                return frame;
            }
        }

        /// <summary>
        /// The reply to one request, or null for a request this meter does not answer: a bad check
        /// byte, another address, or a Modbus frame with a bad CRC.
        /// </summary>
        public byte[] Answer(byte[] frame)
        {
            byte check = 0;
            for (int i = 0; i < frame.Length - 1; i++)
                check ^= frame[i];
            if (check != frame[frame.Length - 1])
                return null;
            if (frame[0] == 2)
            {
                // Short frame: only command 0 at polling address 0.
                if ((frame[1] & 0x3F) != 0 || frame[2] != 0)
                    return null;
                byte[] id = new byte[22];
                id[0] = 254;
                id[1] = _address[0];
                id[2] = _address[1];
                id[3] = 5;
                id[4] = 5;
                id[6] = SOFTWARE_REVISION;
                Array.Copy(_address, 2, id, 9, 3);
                return Reply(6, new byte[] { frame[1] }, 0, 0, id);
            }
            byte[] addr = new byte[5];
            Array.Copy(frame, 1, addr, 0, 5);
            if (!SameAddress(addr, _address) && !SameAddress(addr, BroadcastAddress()))
                return null;
            byte cmd = frame[6];
            byte[] data = new byte[frame[7]];
            Array.Copy(frame, 8, data, 0, data.Length);
            switch (cmd)
            {
                case 13:
                    // Tag, descriptor and date; the first 8 descriptor bytes are the unique id.
                    byte[] tag = new byte[21];
                    Array.Copy(_address, 0, tag, 6, 5);
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, tag);
                case 14:
                    byte[] sensor = new byte[16];
                    sensor[3] = _rangeUnits;
                    PutFloat(sensor, 4, _upperSensorLimit);
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, sensor);
                case 15:
                    byte[] output = new byte[18];
                    output[2] = _rangeUnits;
                    PutFloat(output, 3, _upperRange);
                    PutFloat(output, 7, _lowerRange);
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, output);
                case 35:
                    _rangeUnits = data[0];
                    _upperRange = GetFloat(data, 1);
                    _lowerRange = GetFloat(data, 5);
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, data);
                case 40:
                case 45:
                case 46:
                    // The loop current set or trimmed, as given.
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, data);
                case CommunicationParams.HART_BRILATO_FUNCTION_LEGAL:
                    byte[] modbus = Modbus(data);
                    if (modbus == null)
                        return null;
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, 0, modbus);
                default:
                    return Reply(CommunicationParams.HART_SLAVE, addr, cmd, RESPONSE_NOT_IMPLEMENTED, new byte[0]);
            }
        }

        /// <summary>
        /// Modbus RTU reply, CRC by Crc16DDD, to a read (3) or write (16) of held registers.
        /// </summary>
        private byte[] Modbus(byte[] req)
        {
            if (req.Length < 8 || CheckSumm.Crc16DDD(req, req.Length - 2) != BitConverter.ToUInt16(req, req.Length - 2))
                return null;
            byte func = req[1];
            int start = (req[2] << 8) | req[3];
            int qty = (req[4] << 8) | req[5];
            byte[] res;
            if (func == 16 && req.Length != 9 + qty * 2)
                return null;
            if (func != 3 && func != 16)
                res = new byte[] { req[0], (byte)(func | 0x80), 1, 0, 0 };
            else if (!HoldsRegisters(start, qty))
                res = new byte[] { req[0], (byte)(func | 0x80), 2, 0, 0 };
            else if (func == 3)
            {
                res = new byte[5 + qty * 2];
                res[2] = (byte)(qty * 2);
                for (int i = 0; i < qty; i++)
                {
                    res[3 + i * 2] = (byte)(_registers[start + i] >> 8);
                    res[4 + i * 2] = (byte)_registers[start + i];
                }
            }
            else
            {
                for (int i = 0; i < qty; i++)
                    _registers[start + i] = (ushort)((req[7 + i * 2] << 8) | req[8 + i * 2]);
                res = new byte[8];
                Array.Copy(req, 2, res, 2, 4);
            }
            if (res[1] == 0)
            {
                res[0] = req[0];
                res[1] = func;
            }
            UInt16 crc = CheckSumm.Crc16DDD(res, res.Length - 2);
            res[res.Length - 2] = (byte)crc;
            res[res.Length - 1] = (byte)(crc >> 8);
            return res;
        }

        private bool HoldsRegisters(int start, int qty)
        {
            for (int i = 0; i < qty; i++)
                if (!_registers.ContainsKey(start + i))
                    return false;
            return qty > 0;
        }

        private static byte[] BroadcastAddress()
        {
            byte[] addr = new byte[5];
            Array.Copy(CommunicationParams.HART_BRILATO_ID, addr, 2);
            Array.Copy(CommunicationParams.HART_BRILATO_P2P_SERIAL_BROADCAST, 0, addr, 2, 3);
            return addr;
        }

        /// <summary>
        /// The top two bits of the first address byte are the master and burst bits.
        /// </summary>
        private static bool SameAddress(byte[] a, byte[] b)
        {
            for (int i = 0; i < 5; i++)
                if ((a[i] & (i == 0 ? 0x3F : 0xFF)) != (b[i] & (i == 0 ? 0x3F : 0xFF)))
                    return false;
            return true;
        }

        /// <summary>
        /// Preamble, delimiter, the request's address, command, byte count, response code, device
        /// status, data and the XOR check byte from the delimiter on.
        /// </summary>
        private static byte[] Reply(byte delimiter, byte[] addr, byte cmd, byte responseCode, byte[] data)
        {
            List<byte> reply = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, delimiter };
            reply.AddRange(addr);
            reply.Add(cmd);
            reply.Add((byte)(data.Length + 2));
            reply.Add(responseCode);
            reply.Add(0);
            reply.AddRange(data);
            byte check = 0;
            for (int i = 5; i < reply.Count; i++)
                check ^= reply[i];
            reply.Add(check);
            return reply.ToArray();
        }

        // HART floats go most significant byte first.
        private static void PutFloat(byte[] buf, int offset, float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            Array.Copy(bytes, 0, buf, offset, 4);
        }

        private static float GetFloat(byte[] buf, int offset)
        {
            byte[] bytes = new byte[4];
            Array.Copy(buf, offset, bytes, 0, 4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }
    }
}

using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using CommonNamespace;

namespace Communications
{
    /// <summary>
    /// Serial port with the timeouts of a Win32 COMMTIMEOUTS structure. It starts with the HART
    /// frame: 1200 baud, 8 data bits, odd parity, 1 stop bit. The last error stays until the next
    /// error or Open, and reading it does not clear it.
    /// </summary>
    class CommPortClass
    {
        private const int DEFAULT_READ_INTERVAL = 50;
        private const int DEFAULT_WRITE_CONSTANT = 1000;

        private SerialPort _port = new SerialPort();
        private ILogger _logger;
        private string _strLastError = "";
        private int _readInterval;
        private int _writeMultiplier;
        private int _writeConstant;

        public CommPortClass(ILogger logger)
        {
            _logger = logger;
            _port.BaudRate = 1200;
            _port.DataBits = 8;
            _port.Parity = Parity.Odd;
            _port.StopBits = StopBits.One;
            _port.Handshake = Handshake.None;
            SetTimeoutsEx(0);
        }

        public string ComName { get { return _port.PortName; } }
        public int ComBaudRate { get { return _port.BaudRate; } }

        public string GetStrLastError()
        {
            return _strLastError;
        }

        /// <summary>
        /// Opens portName with the current frame. DTR and RTS are raised to power the modem; a
        /// port without modem lines (a pseudo-terminal) refuses them and parity, which is logged
        /// and ignored.
        /// </summary>
        public ILoggerDescription.TypeError Open(string portName)
        {
            try
            {
                if (_port.IsOpen)
                    _port.Close();
                _port.PortName = portName;
                try
                {
                    _port.Open();
                }
                catch (ArgumentException e)
                {
                    // A pseudo-terminal has no parity, and Linux refuses it there once the other
                    // settings are already in place: go on without it.
                    if (_port.Parity == Parity.None)
                        throw;
                    LogInformation("Parity " + e.Message);
                    _port.Parity = Parity.None;
                    _port.Open();
                }
                _strLastError = "";
            }
            catch (Exception e)
            {
                return Fail(MethodInfo.GetCurrentMethod().ToString(), e);
            }
            try
            {
                _port.DtrEnable = true;
                _port.RtsEnable = true;
            }
            catch (IOException e)
            {
                LogInformation("DTR/RTS " + e.Message);
            }
            return ILoggerDescription.TypeError.no_error;
        }

        /// <summary>
        /// May be called from another thread: a ReadAnyData waiting there returns commerror_error.
        /// </summary>
        public void Close()
        {
            try
            {
                _port.Close();
            }
            catch (Exception e)
            {
                Fail(MethodInfo.GetCurrentMethod().ToString(), e);
            }
        }

        public ILoggerDescription.TypeError SetFrameParams(int baudRate, int dataBits, Parity parity, StopBits stopBits, Handshake handshake)
        {
            try
            {
                _port.BaudRate = baudRate;
                _port.DataBits = dataBits;
                _port.Parity = parity;
                _port.StopBits = stopBits;
                _port.Handshake = handshake;
            }
            catch (Exception e)
            {
                return Fail(MethodInfo.GetCurrentMethod().ToString(), e);
            }
            return ILoggerDescription.TypeError.no_error;
        }

        /// <summary>
        /// The COMMTIMEOUTS fields in ms. The read total timeout is given to each ReadAnyData call
        /// instead, so only the read interval and the write timeout are kept. A write may take
        /// writeTotalMultiplier per byte plus writeTotalConstant; both 0 mean no limit.
        /// </summary>
        public void SetTimeouts(int readInterval, int readTotalMultiplier, int readTotalConstant, int writeTotalMultiplier, int writeTotalConstant)
        {
            _readInterval = readInterval;
            _writeMultiplier = writeTotalMultiplier;
            _writeConstant = writeTotalConstant;
        }

        /// <summary>
        /// Restores the default timeouts, with readInterval as the read interval (0: the default).
        /// </summary>
        public void SetTimeoutsEx(int readInterval)
        {
            SetTimeouts((readInterval != 0) ? readInterval : DEFAULT_READ_INTERVAL, 0, 0, 0, DEFAULT_WRITE_CONSTANT);
        }

        /// <summary>
        /// Sends the bytes in one write.
        /// </summary>
        public ILoggerDescription.TypeError WriteData(byte[] buffer, int offset, int length)
        {
            try
            {
                int timeout = _writeMultiplier * length + _writeConstant;
                _port.WriteTimeout = (timeout != 0) ? timeout : SerialPort.InfiniteTimeout;
                _port.Write(buffer, offset, length);
            }
            catch (Exception e)
            {
                return Fail(MethodInfo.GetCurrentMethod().ToString(), e);
            }
            return ILoggerDescription.TypeError.no_error;
        }

        /// <summary>
        /// Waits up to msTimeout for the first byte, then reads until the line stays quiet for the
        /// read interval or count bytes have come, so one call returns one whole reply. A set stop
        /// flag or a closed port ends the wait with commerror_error.
        /// </summary>
        public ILoggerDescription.TypeError ReadAnyData(byte[] buffer, int offset, int count, int msTimeout, ref int nBytesRead, ref bool stop)
        {
            DateTime start = DateTime.Now;
            DateTime last = start;
            int available;
            nBytesRead = 0;
            try
            {
                while (true)
                {
                    if (stop)
                    {
                        _strLastError = StringProvider.GetString("CommPort_Stopped");
                        return ILoggerDescription.TypeError.commerror_error;
                    }
                    available = _port.BytesToRead;
                    if (available > 0)
                    {
                        nBytesRead += _port.Read(buffer, offset + nBytesRead, Math.Min(available, count - nBytesRead));
                        last = DateTime.Now;
                        if (nBytesRead == count)
                            return ILoggerDescription.TypeError.no_error;
                    }
                    else if (nBytesRead > 0)
                    {
                        if ((DateTime.Now - last).TotalMilliseconds >= _readInterval)
                            return ILoggerDescription.TypeError.no_error;
                    }
                    else if ((DateTime.Now - start).TotalMilliseconds >= msTimeout)
                    {
                        return ILoggerDescription.TypeError.timeout_error;
                    }
                    Thread.Sleep(1);
                }
            }
            catch (Exception e)
            {
                return Fail(MethodInfo.GetCurrentMethod().ToString(), e);
            }
        }

        private void LogInformation(string msg)
        {
            if (_logger != null)
                _logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}: {1}", ComName, msg));
        }

        private ILoggerDescription.TypeError Fail(string method, Exception e)
        {
            _strLastError = e.Message;
            if (_logger != null)
                _logger.OnException(ILoggerDescription.ExceptionSource.CommunicationChannel, method + e.Message);
            return ILoggerDescription.TypeError.commerror_error;
        }
    }
}

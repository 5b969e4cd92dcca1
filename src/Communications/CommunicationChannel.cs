using CommonNamespace;

namespace Communications
{
    /// <summary>
    /// The serial channel to the meter: one port and one protocol for the channel's lifetime.
    /// Every exchange made through it is logged.
    /// </summary>
    class CommunicationChannel
    {
        private CommPortClass _commPort;
        private CommunicationProtocol _communicationProtocol;
        private ILogger _logger;
        private bool _stop = false;

        public CommunicationChannel(ILogger logger)
        {
            _logger = logger;
            _commPort = new CommPortClass(logger);
            _communicationProtocol = new CommunicationProtocol(this);
        }

        /// <summary>
        /// Set from another thread to end a waiting read with commerror_error.
        /// </summary>
        public bool Stop
        {
            get { return _stop; }
            set { _stop = value; }
        }

        public CommPortClass CommPort
        {
            get { return _commPort; }
        }

        public CommunicationProtocol CommunicationProtocol
        {
            get { return _communicationProtocol; }
        }

        internal ILogger Logger
        {
            get { return _logger; }
        }

        public string GetStrLastError()
        {
            return _commPort.GetStrLastError();
        }

        public ILoggerDescription.TypeError WriteData(byte[] buffer, int length)
        {
            ILoggerDescription.TypeError err = _commPort.WriteData(buffer, 0, length);
            if (err == ILoggerDescription.TypeError.no_error)
                LogDataExchange(buffer, 0, length, true);
            return err;
        }

        /// <summary>
        /// Reads one reply into buffer from offset on.
        /// </summary>
        public ILoggerDescription.TypeError ReadData(byte[] buffer, int offset, ref int nBytesRead, int msTimeout)
        {
            ILoggerDescription.TypeError err = _commPort.ReadAnyData(buffer, offset, buffer.Length - offset, msTimeout, ref nBytesRead, ref _stop);
            if (err == ILoggerDescription.TypeError.no_error)
                LogDataExchange(buffer, offset, nBytesRead, false);
            return err;
        }

        private void LogDataExchange(byte[] buffer, int offset, int count, bool isOut)
        {
            if (_logger != null)
                _logger.OnDataExchange(string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, isOut ? " Out-> " : " In -> "), buffer, offset, count, isOut);
        }
    }
}

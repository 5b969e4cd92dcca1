/*
 * Runs device writes for the main window. A background thread checks the device's pending write
 * request every 100 ms and takes it. If the port is closed, the thread opens it, runs the device's
 * write loop, and reports success to the status bar or shows an error in a message box. It closes
 * the port again only if it opened it. Connection state lives in _connected, which only
 * GetHardwareConnect and DisconnectHardware change, and each change is reported to the window. The
 * device's completion callback is wrapped in InterParameters and raised again as WritingCompleted.
 * No request is served until Initialize starts the thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using CommonNamespace;
using Communications;
using TalreVel.Brilato;

namespace TalreVel.Source
{
    /// <summary>
    /// Owns the communication channel and the device. Its thread writes each request that is set
    /// in BrilatoDevice.Params4Write; every finished write is reported through WritingCompleted.
    /// Log messages go to the main window's status bar.
    /// </summary>
    class MainManager : ILogger
    {
        private MainWindow _mainWnd;
        private AppSettings _appSettings;
        private CommunicationChannel _communicationChannel;
        private BrilatoDevice _brilatoDevice;
        private Thread _thread;
        private ManualResetEvent _quit = new ManualResetEvent(false);
        /// <summary>
        /// The worker thread takes this culture before each write, so the text it looks up follows
        /// the language the window last chose; it starts as the creating thread's UI culture.
        /// </summary>
        private CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Changes only on a real open or close, so each connection status message is raised once
        /// per change.
        /// </summary>
        private bool _connected = false;

        public event EventHandler WritingCompleted;

        public MainManager(MainWindow mainWnd, AppSettings appSettings)
        {
            _mainWnd = mainWnd;
            _appSettings = appSettings;
            _communicationChannel = new CommunicationChannel(this);
            // The device uses the channel's protocol object, so its writes go through the port
            // this class opens.
            _brilatoDevice = new BrilatoDevice(_communicationChannel.CommunicationProtocol, mainWnd.ChosenCommunicationSettings);
            _brilatoDevice.WritingCompleted += OnDeviceWritingCompleted;
        }

        public BrilatoDevice BrilatoDevice
        {
            get { return _brilatoDevice; }
        }

        public CommunicationChannel CommunicationChannel
        {
            get { return _communicationChannel; }
        }

        public CommunicationProtocol CommunicationProtocol
        {
            get { return _communicationChannel.CommunicationProtocol; }
        }

        public bool OpenConnection
        {
            get { return _connected; }
            set
            {
                // The setter does not store value itself: _connected follows whatever
                // GetHardwareConnect or DisconnectHardware actually did.
                if (!value)
                    DisconnectHardware();
                else if (!GetHardwareConnect(true))
                    _mainWnd.ShowExceptionMessageBox(_communicationChannel.GetStrLastError());
            }
        }

        public void Initialize()
        {
            // Clearing the event lets a manager that was uninitialized start again; left set,
            // WaitOne would return at once and the new thread would end.
            _quit.Reset();
            _thread = new Thread(new ThreadStart(ThreadProcess));
            // A background thread does not keep the process alive if the Join below gives up.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void UnInitialize()
        {
            _quit.Set();
            // The worker clears Stop before each write, so raising it here only matters while a
            // write is running.
            _communicationChannel.Stop = true;
            if (_thread != null)
                _thread.Join(3000);
            _thread = null;
            DisconnectHardware();
        }

        public void OnLanguageChanged(CultureInfo language)
        {
            _culture = language;
        }

        /// <summary>
        /// Opens the configured port with the HART frame (1200 baud, 8 data bits, odd parity, one
        /// stop bit); false with the channel's last error when it fails.
        /// </summary>
        public bool GetHardwareConnect(bool connect)
        {
            if (!connect)
            {
                DisconnectHardware();
                return true;
            }
            // When already connected, nothing is touched and true is returned, so repeated calls
            // raise no second status message.
            if (!_connected)
            {
                // The frame is set before opening; if either step fails, the result is false and
                // _connected stays false.
                if (_communicationChannel.CommPort.SetFrameParams(1200, 8, Parity.Odd, StopBits.One, Handshake.None) != ILoggerDescription.TypeError.no_error
                    || _communicationChannel.CommPort.Open(_appSettings.Common.CommPort) != ILoggerDescription.TypeError.no_error)
                    return false;
                _connected = true;
                OnConnectionsStatusChanged(ILoggerDescription.ConnectionStatus.connected);
            }
            return true;
        }

        /// <summary>
        /// Closes the port; a read waiting on it in another thread returns.
        /// </summary>
        public void DisconnectHardware()
        {
            // Close runs even when not connected, but the status message only goes out when the
            // state really changes.
            _communicationChannel.CommPort.Close();
            if (_connected)
            {
                _connected = false;
                OnConnectionsStatusChanged(ILoggerDescription.ConnectionStatus.disconnected);
            }
        }

        private void ThreadProcess()
        {
            // WaitOne is both the poll delay and the quit check: it returns true as soon as _quit
            // is set.
            while (!_quit.WaitOne(100))
            {
                BrilatoDevice.BrilatoDevice_WriteDataParams request = _brilatoDevice.Params4Write;
                if (request == null)
                    continue;
                // Clearing the slot means each request is written once; one set during this write
                // is taken on the next pass.
                _brilatoDevice.Params4Write = null;
                Thread.CurrentThread.CurrentUICulture = _culture;
                // When the operator opened the port through OpenConnection, opened is false and
                // the finally block leaves the port open; otherwise the worker closes what it
                // opened.
                bool opened = !_connected;
                try
                {
                    if (!GetHardwareConnect(true))
                        throw new Exception(_communicationChannel.GetStrLastError());
                    _communicationChannel.Stop = false;
                    // WorkLoop_WriteParams works on Params4WriteWork, not on the shared
                    // Params4Write slot.
                    _brilatoDevice.Params4WriteWork = request;
                    ILoggerDescription.TypeError terr = _brilatoDevice.WorkLoop_WriteParams();
                    // A timeout gets its own localized text and other errors get the device's last
                    // error; every failure reaches the message box through the catch.
                    if (terr == ILoggerDescription.TypeError.no_error)
                        _mainWnd.SetStatusInfo_Status(StringProvider.GetString("Status_Success"));
                    else if (terr == ILoggerDescription.TypeError.timeout_error)
                        throw new Exception(StringProvider.GetString("Operation_Timeout"));
                    else
                        throw new Exception(_brilatoDevice.GetStrLastError());
                }
                catch (Exception exc)
                {
                    _mainWnd.ShowExceptionMessageBox(exc.Message);
                }
                finally
                {
                    if (opened)
                        DisconnectHardware();
                }
            }
        }

        /// <summary>
        /// The sender becomes Params4WriteCaller so that each category window can tell whether the
        /// finished write was its own.
        /// </summary>
        private void OnDeviceWritingCompleted(object sender, List<BrilatoDevice.BrilatoDevice_WriteData> writeParamsLeft)
        {
            InterParameters ip = new InterParameters();
            ip.MainManager = this;
            ip.Params4WriteCaller = sender;
            ip.WriteParamsLeft = writeParamsLeft;
            if (WritingCompleted != null)
                WritingCompleted(this, ip);
        }

        #region ILogger
        public void OnException(ILoggerDescription.ExceptionSource source, string message)
        {
            _mainWnd.SetStatusInfo_Status(message);
        }

        public void OnInformation(ILoggerDescription.ExceptionSource source, string message)
        {
            _mainWnd.SetStatusInfo_Status(message);
        }

        public void OnDataExchange(string header, byte[] buffer, int offset, int count, bool isOut)
        {
            // Writes the header followed by the bytes as dash-separated hex; for example 0x82,
            // 0x26 becomes "82-26".
            System.Diagnostics.Trace.WriteLine(header + BitConverter.ToString(buffer, offset, count));
        }

        public void OnConnectionsStatusChanged(ILoggerDescription.ConnectionStatus status)
        {
            // Shown as "port name: status", using the localized connected or disconnected text.
            _mainWnd.SetStatusInfo_Status(string.Format("{0}: {1}", _communicationChannel.CommPort.ComName,
                StringProvider.GetString(status == ILoggerDescription.ConnectionStatus.connected ? StringProvider.ConnectionStatus_Connected : StringProvider.ConnectionStatus_Disconnected)));
        }

        public void OnWriting(bool active)
        {
            if (active)
                _mainWnd.OnShowBusyIndicator();
            else
                _mainWnd.OnHideBusyIndicator();
        }
        #endregion
    }
}

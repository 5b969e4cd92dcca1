/*
 * Drives HART current-loop calibration, verification, range setting and discharge imitation for a
 * flowmeter from a WPF window, with a worker thread doing the serial exchanges while the UI thread
 * posts jobs and shows dialogs. A caller stores a tCommand in _cmd and signals BusyEvent;
 * ThreadProcess wakes, connects the hardware and runs Transaction, SetDynamicRangeProc or
 * SetImitationDischarge, then always disconnects. Each job first polls the device with a
 * short-frame command 0 to learn its 5-byte long address, which later long frames and the
 * protocol's HartID need. Replies pass through FindPreamble, ControlHARTCrc and
 * ControlHARTOrdinaryFrame before an Analize method decodes them. Register values beyond plain
 * HART commands go through the shared BrilatoDevice via ReadDataDiapason, and finished results are
 * shown as a report, saved to a database and used for printing and labels.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Xml;
using CommonNamespace;
using Communications;
using TalreVel.Controls;
using TalreVel.Source;
using TalreVel.DB;
using TalreVel.Brilato;

namespace TalreVel
{
  /// <summary>
  /// Interaction logic for WindowCategoriesHARTCalibration.xaml
  /// </summary>
  public partial class WindowCategoriesHARTCalibration : Window
  {
    /// <summary>
    /// Owner window that supplies settings, the MainManager hardware link, the status bar, the busy
    /// indicator and every message box this class shows.
    /// </summary>
    MainWindow _mainWnd;
    /// <summary>
    /// Worker running ThreadProcess; StartThread creates it only while this is null, and StopThread
    /// sets it back to null, so a later StartThread starts a new worker.
    /// </summary>
    Thread _thread;
    /// <summary>
    /// Cleared by the first OnShowUpHandler call, so the empty report page is added only once.
    /// </summary>
    bool _first = true;

    #region Thread control variables
    /// <summary>
    /// Wakes ThreadProcess. ExecuteCommand sets it to post a job, StopThread sets it after raising
    /// _quit, and ThreadProcess resets it at the end of each run, so a signal raised during a run
    /// is cleared.
    /// </summary>
    private AutoResetEvent _busyevent = new AutoResetEvent(false);
    /// <summary>
    /// The setter replaces the event object itself; a worker already blocked in WaitOne keeps
    /// waiting on the object it read before.
    /// </summary>
    public AutoResetEvent BusyEvent
    {
      get { return _busyevent; }
      set { _busyevent = value; }
    }
    /// <summary>
    /// Set by toolbarStop_Click and cleared at the start of each run. ReadAnyData passes it by ref
    /// to the port read, and every error branch checks it so that, once Stop was pressed, failures
    /// return false without throwing or showing a message.
    /// </summary>
    private bool _stop = false;
    /// <summary>
    /// Raised only by StopThread; ThreadProcess checks it right after waking and leaves its loop
    /// when it is set.
    /// </summary>
    private bool _quit = false;
    /// <summary>
    /// True from the moment ThreadProcess wakes until its cleanup ends; read and written only
    /// through Busy under _busysync.
    /// </summary>
    private bool _busy = false;
    private object _busysync = new object();
    #endregion

    /// <summary>
    /// Port of the shared communication channel, fetched again at the start of each run; all frame
    /// writes and reads in this class go through it.
    /// </summary>
    private CommPortClass _commPort;
    /// <summary>
    /// Written after the five preamble bytes of every long-frame request built here; replies are
    /// checked against HART_SLAVE in that position instead.
    /// </summary>
    public static byte HART_MASTER = CommunicationParams.HART_MASTER;
    /// <summary>
    /// Cleared at the start of each run; ReadDataDiapason sets it only after
    /// IdentifyModbusOverHARTFunction succeeds, so identification happens once per run and a failed
    /// attempt is tried again on the next read.
    /// </summary>
    private bool _modbusOverHARTFuncRecognized = false;

    #region Parameters
    /// <summary>
    /// Flow value the SetImitationDischarge job converts into a current; set it through
    /// ImitationDischarge before ExecuteCommand(tCommand.SetImitationDischarge), because
    /// ThreadProcess reads the field when the job runs.
    /// </summary>
    private float _imitationDischarge;
    /// <summary>
    /// Taken from the chosen communication settings at each run start; passed to SetTimeouts and to
    /// every port read.
    /// </summary>
    private int _readTimeout = 0;
    #endregion
    public float ImitationDischarge
    {
        set { _imitationDischarge = value; }
        get { return _imitationDischarge; }
    }

    private string _workFolder = "";

    /// <summary>
    /// Last Du and MaxFlow confirmed in the binding dialog; GetBindingData stores them and
    /// GetBindingDataInt seeds the next dialog with them, starting from 0 in a new window.
    /// </summary>
    private float _defaultDu = 0;
    private float _defaultMaxFlow = 0;
    /// <summary>
    /// Used as the command byte by CalibrationCommand: 40 fixes the loop output at the float sent,
    /// and Calibration, Verification and SetOutputCurrent send 0 with it to release the output.
    /// </summary>
    public static byte CONST_OUT_CURRENT = 40;
    /// <summary>
    /// Command byte that Calibration sends with the operator's measured current at the 4 mA point;
    /// AnalizeCalibrationCommand logs its reply as a calibrated current.
    /// </summary>
    public static byte CONST_CURRENT_LOW = 45;
    /// <summary>
    /// Command byte sent with the measured current at the 20 mA point; the test step also assigns
    /// it but sends nothing.
    /// </summary>
    public static byte CONST_CURRENT_HIGH = 46;

    /// <summary>
    /// Job codes read by ThreadProcess: Main runs Transaction, the two SetDynamicRange codes run
    /// SetDynamicRangeProc with the default or a user range, and SetImitationDischarge runs the
    /// discharge imitation. Idle and Size match no case, so a run with them only connects and
    /// disconnects.
    /// </summary>
    internal enum tCommand { Idle, Main, SetDynamicRangeDefault, SetDynamicRangeArbitrary, SetImitationDischarge, Size };
    /// <summary>
    /// Guards _cmd between ExecuteCommand and ThreadProcess, which resets it to Idle before each
    /// wait.
    /// </summary>
    private object _cmdlock = new object();
    private tCommand _cmd = tCommand.Idle;

    /// <summary>
    /// Result of the last BrilatoDevice parameter write, set only by OnWritingCompletedNotifier;
    /// each write sequence clears it first so a true left over from an earlier write cannot pass.
    /// </summary>
    private bool _writeSuccess = false;
    private bool _checkBrilatoParameters = true;

    /// <summary>
    /// Device identity and sizing gathered for one verification: Du, MaxFlow, serial, device type,
    /// the 5-byte HART address and the 8-byte unique ID. The two arrays are allocated here at those
    /// lengths and filled by Array.Copy with exactly those lengths.
    /// </summary>
    private class WindowCategoriesHARTCalibration_BrilatoAttributes
    {
        public float Du
        {
            set { _du = value; }
            get { return _du; }
        }
        public float MaxFlow
        {
            set { _maxFlow = value; }
            get { return _maxFlow; }
        }
        public uint Serial
        {
            set { _serial = value; }
            get { return _serial; }
        }
        public ushort DevType
        {
            set { _devtype = value; }
            get { return _devtype; }
        }
        public byte[] HartId
        {
            get { return _hartId; }
        }
        public byte[] UniqueId
        {
            get { return _uniqueId; }
        }
        private float _du;
        private float _maxFlow;
        private UInt32 _serial;
        private byte[] _hartId = new byte[5];
        private byte[] _uniqueId = new byte[8];
        private ushort _devtype;
    }

    /// <summary>
    /// Holds a min/max flow pair; RetrieveArbitraryRangeInt puts the lower bound in Value1 and the
    /// upper bound in Value2.
    /// </summary>
    private class WindowCategoriesHARTCalibration_Pair
    {
      public WindowCategoriesHARTCalibration_Pair()
      {
        this._value1 = 0;
        this._value2 = 0;
      }
      public float Value1
      {
        set { _value1 = value; }
        get { return _value1; }
      }
      public float Value2
      {
        set { _value2 = value; }
        get { return _value2; }
      }
      float _value1;
      float _value2;
    }

    /// <summary>
    /// Found by type among panelImageViewerContainer's children in the constructor and left null if
    /// none is there; AddDocument, Zoom, printing and OnQuitApplication all use it.
    /// </summary>
    private TalreVel.Controls.DocumentListViewer _documentViewer;
    /// <summary>
    /// Must be set before a job runs: toolbarExecute_Click ignores clicks while it is null and
    /// ThreadProcess throws if it is; most methods take their logger from its MainManager.
    /// </summary>
    private TalreVel.Source.InterParameters _interParameters;
    internal TalreVel.Source.InterParameters InterParameters
    {
        get { return _interParameters; }
        set { _interParameters = value; }
    }

    /// <summary>
    /// Current report zoom; ChangeViewSize scales it by 1.2 or 0.8 and AddDocument reapplies it
    /// after adding pages.
    /// </summary>
    private double _zoomfactor = 1.0;
    private const double _defaultDocumentPageCoef = 2.00;
    /// <summary>
    /// Page size OnPreview builds the fixed document at; printing uses the printer's printable area
    /// instead.
    /// </summary>
    private const double _defaultDocumentPageWidth = 1404.00;
    private const double _defaultDocumentPageHeight = 1980.00;

    /// <summary>
    /// Builds the window, detaches its content, subscribes to language changes, loads the checkbox
    /// states and starts the worker, which then waits for a job; the report viewer is located last.
    /// </summary>
    public WindowCategoriesHARTCalibration(MainWindow mainWnd)
    {
      _mainWnd = mainWnd;
      _workFolder = App.StartupPath;
      InitializeComponent();
      // Removes the XAML content from this window's logical tree; CategoriesContent hands out
      // GridContent.
      this.RemoveLogicalChild(this.Content);
      App.LanguageChanged += new EventHandler(OnLanguageChanged);

      InitControls();
      SetControls();

      // Started here so the worker is already waiting on BusyEvent before any toolbar click can
      // post a job.
      StartThread();

      //find docviewer
      if (panelImageViewerContainer.Children.Count > 0)
      {
          for (int i = 0; i < panelImageViewerContainer.Children.Count; i++)
          {
              // Exact type match, so a subclass of DocumentListViewer would not be picked up.
              if (panelImageViewerContainer.Children[i].GetType() == typeof(DocumentListViewer))
              {
                  _documentViewer = panelImageViewerContainer.Children[i] as DocumentListViewer;
                  break;
              }
          }
      }

      // Hidden here and again on every UpdateCheckBoxes call.
      checkBoxesPanel.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// On the first call only, adds one report page built from null data so the viewer shows an
    /// empty form; _first is cleared before AddDocument, so a failure there is not retried on later
    /// calls.
    /// </summary>
    internal void OnShowUpHandler(object sender, EventArgs e)
    {
        try
        {
            if (_first)
            {
                _first = false;
                List<HARTVerificationData> lv = new List<HARTVerificationData>();
                lv.Add(null);
                AddDocument(lv);
            }
        }
        catch (Exception )
        {

        }
    }

    /// <summary>
    /// Builds a relative pack URI into this assembly's Resources folder, e.g. "a.png" becomes
    /// /TalreVel;component/Resources/a.png.
    /// </summary>
    private System.Windows.Media.Imaging.BitmapImage LoadImage(string filename)
    {
        return new System.Windows.Media.Imaging.BitmapImage(
            new Uri("/TalreVel;component/Resources/" + filename, UriKind.Relative));
    }

    /// <summary>
    /// Read by toolbarExecute_Click on the UI thread and written by ThreadProcess, so both sides go
    /// through _busysync.
    /// </summary>
    public bool Busy
    {
        get
        {
            bool busy;
            lock (_busysync)
                busy = _busy;
            return busy;
        }
        set
        {
            lock (_busysync)
                _busy = value;
        }
    }

    /// <summary>
    /// Returns GridContent, the content the constructor removed from this window's logical tree.
    /// </summary>
    public Grid CategoriesContent
    {
      get { return GridContent; }
    }
    private void OnLanguageChanged(Object sender, EventArgs e)
    {

    }
    private void GridContent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    /// <summary>
    /// Stops the worker first, then drops the hardware link; each step swallows its own exceptions,
    /// so closing does not fail here.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
        try
        {
            StopThread();

            try
            {
                if (_mainWnd != null)
                    _mainWnd.Main.MainManager.DisconnectHardware();
            }
            catch(Exception exc) { }
        }
        catch (Exception exc)
        {
        }
    }

    /// <summary>
    /// Refreshes the checkboxes from AppSettings when the settings change; errors are ignored.
    /// </summary>
    public void OnAppSettingsChangedHandler(object sender, EventArgs e)
    {
        try
        {
            UpdateCheckBoxes();
        }
        catch (Exception exc)
        {

        }
    }

    /// <summary>
    /// Creates and starts the worker only when none exists, then pauses 10 ms; returns whether a
    /// thread object is held.
    /// </summary>
    internal bool StartThread()
    {
        if (_thread == null)
        {
            if ((_thread = new Thread(new ThreadStart(ThreadProcess))) != null)
            {
                _thread.Start();
                Thread.Sleep(10);
            }
        }
        return (_thread != null);
    }
    /// <summary>
    /// Raises _quit and signals BusyEvent, so a waiting worker wakes, sees _quit and leaves its
    /// loop. If the signal lands while a run is still in progress, that run's cleanup clears it and
    /// the worker waits again, so the 3.5 s poll runs out and Abort with a 1 s Join is tried.
    /// _thread is nulled in every case and true is returned.
    /// </summary>
    internal bool StopThread()
    {
        TimeSpan timeout;
        DateTime tstart;
        // Days, hours, minutes, seconds, milliseconds: 3 s plus 500 ms; the leading zero in 0500
        // does not change the decimal value 500.
        timeout = new TimeSpan(0, 0, 0, 3, 0500);
        _quit = true;
        BusyEvent.Set();
        Thread.Sleep(100);
        #region 'Join' the thread for specified period and if fail, abort the thread
        try
        {
            tstart = DateTime.Now;

            while ((_thread.IsAlive) && (DateTime.Now - tstart < timeout))
                Thread.Sleep(10);
        }
        catch (Exception exc)
        {

        }
        try
        {
            try
            {
                if (_thread.IsAlive)
                {
                    _thread.Abort();
                    _thread.Join(1000);
                }
            }
            catch (Exception exc)
            {
            }
            finally
            {
                // Cleared even when Abort or Join throws, so StartThread can create a fresh
                // worker.
                _thread = null;
            }
        }
        catch (Exception exc)
        {
        }
        #endregion
        return true;
    }

    /// <summary>
    /// Appends the parameter in quotes to the localized text; for the parameter Du the result reads
    /// &lt;text&gt; ("Du").
    /// </summary>
    string FormatNotChosenMessage(string parameter)
    {
        return string.Format("{0} (\"{1}\")", CommonNamespace.StringProvider.GetString("AppSettings_ParameterNotChosen"), parameter);
    }

    /// <summary>
    /// Builds the 10-byte short-frame poll for command 0: five 0xFF preamble bytes, delimiter 2,
    /// the address byte, command 0, byte count 0 and a checksum. The address byte is 128 plus the
    /// configured polling address, e.g. HartAddr 3 gives 131 (0x83); AnalizeHARTId expects the same
    /// byte in the reply.
    /// </summary>
    byte[] RequestHartId()
    {
        int j;
        int pos = 0;
        byte[] cmd = new byte[10];
        for (j = 0; j < 5; j++)
            cmd[pos++] = 0xFF;
        cmd[pos++] = (byte)2;
        cmd[pos++] = (byte)(128 + _mainWnd.AppSettings.Common.HartAddr);
        cmd[pos++] = (byte)0;
        cmd[pos++] = (byte)0;
        cmd[pos] = (byte)0;
        // Checksum is the XOR of the four bytes from the delimiter on (cmd[5]..cmd[8]); for
        // HartAddr 0 that is 0x02 ^ 0x80 ^ 0x00 ^ 0x00 = 0x82.
        for (j = 0; j < 4; j++)
            cmd[pos] ^= cmd[5 + j];
        pos++;
        return cmd;
    }
    /// <summary>
    /// Builds a 14-byte long frame for command 13 with no data: preamble, HART_MASTER, the 5-byte
    /// address from RetrieveHARTId, command, byte count 0 and checksum. The checksum loop covers
    /// Length - 5 - 1 = 8 bytes, from the delimiter through the byte count.
    /// </summary>
    byte[] RequestUniqueId(byte[] hartId)
    {
        int j;
        int pos = 0;
        byte[] cmd = new byte[14];
        for (j = 0; j < 5; j++)
            cmd[pos++] = 0xFF;
        cmd[pos++] = HART_MASTER;
        Array.Copy(hartId, 0, cmd, pos, 5);
        pos += 5;
        cmd[pos++] = (byte)13;
        cmd[pos++] = (byte)0;
        cmd[pos] = (byte)0;
        for (j = 0; j < cmd.Length - 5 - 1; j++)
            cmd[pos] ^= cmd[5 + j];
        pos++;
        return cmd;
    }
    /// <summary>
    /// Builds an 18-byte long frame carrying one float: preamble (5), delimiter, address (5), the
    /// command byte, byte count 4, four value bytes and the checksum. Calibration, Verification and
    /// SetOutputCurrent use it with command 40, 45 or 46.
    /// </summary>
    byte[] CalibrationCommand(byte cmd, float current, byte[] hartId)
    {
        int j;
        int pos = 0;
        byte[] outputBuffer = new byte[18];
        byte[] bytes = new byte[4];
        for (j = 0; j < 5; j++)
            outputBuffer[pos++] = 0xFF;
        outputBuffer[pos++] = HART_MASTER;
        Array.Copy(hartId, 0, outputBuffer, pos, 5);
        pos += 5;
        outputBuffer[pos++] = cmd;
        outputBuffer[pos++] = (byte)4;
        bytes = BitConverter.GetBytes(current);
        // Reverses the BitConverter bytes, so on a little-endian host the float goes out most
        // significant byte first; AnalizeCalibrationCommand reverses the reply the same way before
        // decoding.
        CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
        Array.Copy(bytes, 0, outputBuffer, pos, 4);
        pos += 4;
        outputBuffer[pos] = (byte)0;
        // XOR over the 12 bytes from the delimiter through the last value byte, stored in the
        // final slot.
        for (j = 0; j < outputBuffer.Length - 5 - 1; j++)
            outputBuffer[pos] ^= outputBuffer[5 + j];
        pos++;
        return outputBuffer;
    }
    /// <summary>
    /// Builds a 23-byte long frame for command 35 whose 9 data bytes are a leading byte 19, then
    /// maxFlow and then minFlow, each 4 bytes reversed from BitConverter order.
    /// AnalizeSettingDynamicRangeCommand reads the echoed values back in the same upper-then-lower
    /// order.
    /// </summary>
    byte[] SetDynamicRangeCommand(float minFlow, float maxFlow, byte[] hartId)
    {
        int j;
        int pos = 0;
        byte[] outputBuffer = new byte[23];
        byte[] bytes = new byte[4];
        for (j = 0; j < 5; j++)
            outputBuffer[pos++] = 0xFF;
        outputBuffer[pos++] = HART_MASTER;
        Array.Copy(hartId, 0, outputBuffer, pos, 5);
        pos += 5;
        // Command 35; byte count 9 covers the leading byte and the two 4-byte values.
        outputBuffer[pos++] = (byte)35;
        outputBuffer[pos++] = (byte)9;
        outputBuffer[pos++] = (byte)19;

        bytes = BitConverter.GetBytes(maxFlow);
        CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
        Array.Copy(bytes, 0, outputBuffer, pos, 4);
        pos += 4;

        bytes = BitConverter.GetBytes(minFlow);
        CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
        Array.Copy(bytes, 0, outputBuffer, pos, 4);
        pos += 4;

        outputBuffer[pos] = (byte)0;
        for (j = 0; j < outputBuffer.Length - 5 - 1; j++)
            outputBuffer[pos] ^= outputBuffer[5 + j];
        pos++;
        return outputBuffer;
    }
    /// <summary>
    /// 14-byte command 15 request with no data; AnalizeGettingDynamicRangeCommand parses the reply.
    /// </summary>
    byte[] GetDynamicRangeCommand(byte[] hartId)
    {
        int j;
        int pos = 0;
        byte[] outputBuffer = new byte[14];
        for (j = 0; j < 5; j++)
            outputBuffer[pos++] = 0xFF;
        outputBuffer[pos++] = HART_MASTER;
        Array.Copy(hartId, 0, outputBuffer, pos, 5);
        pos += 5;
        outputBuffer[pos++] = (byte)15;
        outputBuffer[pos++] = (byte)0;
        outputBuffer[pos] = (byte)0;
        for (j = 0; j < outputBuffer.Length - 5 - 1; j++)
            outputBuffer[pos] ^= outputBuffer[5 + j];
        pos++;
        return outputBuffer;
    }
    /// <summary>
    /// Same 14-byte empty request as GetDynamicRangeCommand but with command 14;
    /// GetMaxFlowFromHARTCommand parses the reply.
    /// </summary>
    byte[] GetMaxFlowFromHartBoard(byte[] hartId)
    {
        int j;
        int pos = 0;
        byte[] outputBuffer = new byte[14];
        for (j = 0; j < 5; j++)
            outputBuffer[pos++] = 0xFF;
        outputBuffer[pos++] = HART_MASTER;
        Array.Copy(hartId, 0, outputBuffer, pos, 5);
        pos += 5;
        outputBuffer[pos++] = (byte)14;
        outputBuffer[pos++] = (byte)0;
        outputBuffer[pos] = (byte)0;
        for (j = 0; j < outputBuffer.Length - 5 - 1; j++)
            outputBuffer[pos] ^= outputBuffer[5 + j];
        pos++;
        return outputBuffer;
    }

    private const int MAX_COMM_PORTS_CNT = 64;
    /// <summary>
    /// Worker loop: marks the job Idle, re-enables Execute and blocks on BusyEvent; on waking it
    /// marks Busy, connects the hardware, clears the per-run flags, sets timeouts and runs the job
    /// in _cmd. Every run, failed or not, ends by restoring port timeouts, disconnecting, resetting
    /// BusyEvent and clearing Busy. Exceptions reaching this level are shown in a message box and
    /// the loop waits again; only _quit ends it.
    /// </summary>
    private void ThreadProcess()
    {
        while (true)
        {
            lock (_cmdlock)
                _cmd = tCommand.Idle;
            // Enables Execute and disables Stop before waiting; OnStartStopProcess(true) right
            // after waking does the reverse.
            OnStartStopProcess(false);
            BusyEvent.WaitOne();
            Busy = true;
            OnStartStopProcess(true);
            try
            {
                // Checked inside the try, so the finally still restores timeouts, disconnects and
                // clears Busy before the loop exits.
                if (_quit)
                    break;
                if (_interParameters == null)
                    throw new Exception("_interParameters == null");
                try
                {
                    _mainWnd.OnShowBusyIndicator();
                    _stop = false;
                    // Clears both stop flags that toolbarStop_Click may have raised during an
                    // earlier run.
                    _mainWnd.Main.MainManager.CommunicationChannel.Stop = false;
                    _commPort = _mainWnd.Main.MainManager.CommunicationChannel.CommPort;
                    if (!_mainWnd.Main.MainManager.GetHardwareConnect(true))
                        throw new Exception(_mainWnd.Main.MainManager.CommunicationChannel.GetStrLastError());
                    _readTimeout = _mainWnd.ChosenCommunicationSettings.RepeatTout;
                    // Resets the protocol's function choice together with the identified flag, so
                    // ReadDataDiapason identifies the function again on this connection.
                    _mainWnd.Main.MainManager.CommunicationChannel.CommunicationProtocol.ModbusOverHartFunc = CommunicationParams.HART_BRILATO_FUNCTION_LEGAL;
                    _modbusOverHARTFuncRecognized = false;
                    // The finally undoes these settings with SetTimeoutsEx(0) after the job.
                    _commPort.SetTimeouts(CommunicationParams.HART_READ_TIMEOUT, 0, _readTimeout, 0, 10000);
                    switch (_cmd)
                    {
                        case tCommand.Main:
                            Transaction();
                            break;
                        case tCommand.SetDynamicRangeDefault:
                            SetDynamicRangeProc(true);
                            break;
                        case tCommand.SetDynamicRangeArbitrary:
                            SetDynamicRangeProc(false);
                            break;
                        case tCommand.SetImitationDischarge:
                            SetImitationDischarge(_imitationDischarge);
                            break;
                    }
                }
                catch (Exception exc)
                {
                    // Rethrows with the message only; the outer catch shows it once, after the
                    // inner finally has hidden the busy indicator.
                    throw new Exception(exc.Message);
                }
                finally
                {
                    _mainWnd.OnHideBusyIndicator();
                }
            }
            catch (Exception exc)
            {
                _mainWnd.ShowExceptionMessageBox(exc.Message);
            }
            finally
            {
                if (_commPort != null)
                    _commPort.SetTimeoutsEx(0);
                // Disconnects after every run, so each job begins with its own GetHardwareConnect.
                _mainWnd.Main.MainManager.DisconnectHardware();
                // Clears any BusyEvent signal raised during this run, so a job posted while busy
                // is not run next.
                BusyEvent.Reset();
                Busy = false;
            }
        }
    }
    /// <summary>
    /// Polls the device with the short-frame command 0 up to three times and fills hartId with its
    /// 5-byte long address, which every later frame in the run is sent to. A timeout moves on to
    /// the next attempt; a reply that fails AnalizeHARTId is retried, and a third bad reply raises
    /// an error. Failures show one message and return false; write and read errors after Stop
    /// return false without a message.
    /// </summary>
    private bool RetrieveHARTId(ref byte[] hartId, ref byte AdapterVersion)
    {
        try
        {
            ILogger logger = _interParameters.MainManager;
            int nBytesRead = 0;
            int j;
            int requestAttempts = 3;
            byte[] inputBuffer = new byte[0x400];
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
            _mainWnd.OnShowBusyIndicator();
            _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("HARTCalibr_HARTIDReadout"));
            logger.OnInformation(ILoggerDescription.ExceptionSource.MainManager, CommonNamespace.StringProvider.GetString("HARTCalibr_HARTIDReadout"));
            byte[] cmd = RequestHartId();
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                // Timeouts are not errors here; only other read errors end the attempts.
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                // A reply arrived: parse it, and on a bad parse try again unless this was the last
                // attempt.
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!AnalizeHARTId(inputBuffer, nBytesRead, hartId, ref AdapterVersion))
                    {
                        if (j == requestAttempts - 1)
                        {
                            if (!_stop)
                                throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_IDRetievalFailure"));
                            else
                                return false;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("Status_Success"));
                    return true;
                }
            }
            // Reached only when the third attempt timed out and no earlier attempt gave a reply
            // that parsed.
            _mainWnd.ShowExceptionMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
            return false;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Same three-attempt exchange as RetrieveHARTId, but with the long-frame command 13 to the
    /// address just read; AnalizeUniqueId copies 8 reply bytes into uniqueid, which then identifies
    /// the device in the report, the database and on labels.
    /// </summary>
    private bool RetrieveUniqueId(byte[] hartId, ref byte[] uniqueid)
    {
        try
        {
            ILogger logger = _interParameters.MainManager;
            int nBytesRead = 0;
            int j;
            int requestAttempts = 3;
            byte[] inputBuffer = new byte[0x400];
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
            _mainWnd.OnShowBusyIndicator();
            _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("HARTCalibr_IDReadout"));
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_IDReadout"));
            byte[] cmd = RequestUniqueId(hartId);
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!AnalizeUniqueId(inputBuffer, nBytesRead, hartId, uniqueid))
                    {
                        if (j == requestAttempts - 1)
                        {
                            if (!_stop)
                                throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_IDRetievalFailure"));
                            else
                                return false;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("Status_Success"));
                    return true;
                }
            }
            _mainWnd.ShowExceptionMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
            return false;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Runs a seven-step loop-current trim with the operator: fix 4 mA, fix 20 mA and fix the 10 mA
    /// test current in steps 0, 2 and 4; in steps 1 and 3 the operator's measurement is sent with
    /// command 45 or 46; step 5 only checks the test measurement; step 6 releases the output with
    /// 0. Any device or dialog failure ends in a message and false.
    /// </summary>
    private bool Calibration(byte[] hartId)
    {
        // True once a command 40 with a nonzero current was acknowledged and false again after
        // step 6 sends 0; the finally sends 0 only when the method ends with the output still
        // fixed.
        bool outputCurrentFixed = false;
        try
        {
            int nBytesRead = 0;
            int j, requestAttempts = 3;
            int i;
            byte[] inputBuffer = new byte[0x400];
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
            ILogger logger = _interParameters.MainManager;
            byte[] cmd;
            float current = 0.0f;
            double currentSet = 0.0;
            // Trim points 4 and 20, and a test point of 10 with a tolerance of 0.032 on either
            // side.
            double minCurrent = 4, maxCurrent = 20;
            float testCurrent = 10f, deviantCurrent = 0.032f;
            byte partnum = 0;
            DoubleByReference val1 = new DoubleByReference();
            DoubleByReference val2 = new DoubleByReference();
            string title = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_Calibration"));
            string s = title;
            _mainWnd.SetStatusInfo_Status(s);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
            _mainWnd.OnShowBusyIndicator();
            for (i = 0; i < 7; i++)
            {
                switch (i)
                {
                    case 0:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = minCurrent;
                        s = string.Format("{0}: {1} {2}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_SetCurrent"), CommonNamespace.FloatFormatter.SetD(currentSet, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 1:
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_ActualVoltageInquire"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        partnum = CONST_CURRENT_LOW;
                        // Passes currentSet, still 4 from step 0, to the operator dialog; a false
                        // result aborts the calibration with a rejection message.
                        if (!_mainWnd.RequestUserInputMeasurment(currentSet, val1, val2, ""))
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationRejection"));
                        // With the voltage method the current is val1 divided by val2, e.g. 2.0
                        // and 0.5 give 4.0; otherwise val1 is taken as the current itself.
                        if (_mainWnd.AppSettings.Common.Method == AppSettings_Common.tMethod.voltage_method) //V / R
                            currentSet = val1.Value / val2.Value;
                        else
                            currentSet = val1.Value;
                        s = string.Format("{0}: {1} {2}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_SetActualCurrent"), CommonNamespace.FloatFormatter.SetD(currentSet, "F4"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 2:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = maxCurrent;
                        s = string.Format("{0}: {1} {2}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_SetCurrent"), CommonNamespace.FloatFormatter.SetD(currentSet, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 3:
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_ActualVoltageInquire"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        partnum = CONST_CURRENT_HIGH;
                        if (!_mainWnd.RequestUserInputMeasurment(currentSet, val1, val2, ""))
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationRejection"));
                        if (_mainWnd.AppSettings.Common.Method == AppSettings_Common.tMethod.voltage_method) //V / R
                            currentSet = val1.Value / val2.Value;
                        else
                            currentSet = val1.Value;
                        s = string.Format("{0}: {1} {2}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_SetActualCurrent"), CommonNamespace.FloatFormatter.SetD(currentSet, "F4"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 4:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = testCurrent;
                        s = string.Format("{0}: {1} {2}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_SetTestCurrent"), CommonNamespace.FloatFormatter.SetD(currentSet, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 5:
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_ActualVoltageInquire"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        // partnum is assigned but this step ends with continue, so no command goes
                        // out.
                        partnum = CONST_CURRENT_HIGH;
                        if (!_mainWnd.RequestUserInputMeasurment(currentSet, val1, val2, ""))
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationRejection"));
                        if (_mainWnd.AppSettings.Common.Method == AppSettings_Common.tMethod.voltage_method) //V / R
                            currentSet = val1.Value / val2.Value;
                        else
                            currentSet = val1.Value;
                        // Strict bounds around 10 ± 0.032: 9.968 and 10.032 both fail, 10.03
                        // passes. A failure returns false at once, and the finally then releases
                        // the still-fixed 10 mA output.
                        if (currentSet <= (testCurrent - deviantCurrent) || currentSet >= (testCurrent + deviantCurrent))
                        {
                            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationFailed")));
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationFailed"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }
                        continue;
                    case 6:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = 0;
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_EndCalibr"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    default:
                        continue;
                }
                // Built fresh for each step from the partnum and currentSet chosen above; the
                // value is narrowed to float for the frame.
                cmd = CalibrationCommand(partnum, (float)currentSet, hartId);
                terr = ILoggerDescription.TypeError.no_error;
                for (j = 0; j < requestAttempts; j++)
                {
                    if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (!_stop)
                            throw new Exception(_commPort.GetStrLastError());
                        else
                            return false;
                    }
                    logger.OnDataExchange(
                                string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                                cmd,
                                0,
                                cmd.Length,
                                true);

                    nBytesRead = 0;
                    terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                    if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                    {
                        if (!_stop)
                            throw new Exception(_commPort.GetStrLastError());
                        else
                            return false;
                    }
                    if (terr != ILoggerDescription.TypeError.timeout_error)
                    {
                        if (!AnalizeCalibrationCommand(inputBuffer, nBytesRead, cmd, hartId, partnum, ref current))
                        {
                            if (j == requestAttempts - 1)
                            {
                                if (!_stop)
                                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationCmdFault"));
                                else
                                    return false;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // Only an acknowledged command 40 changes outputCurrentFixed; replies to
                        // 45 and 46 leave it as step 0 or 2 set it.
                        if (partnum != CONST_OUT_CURRENT)
                            break;
                        else
                            outputCurrentFixed = (currentSet != 0);
                        break;
                    }
                }
                // terr starts as no_error and is still timeout here only if the last attempt timed
                // out, whatever the attempts before it got; that becomes a Timeout error.
                if (terr != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                    else
                        return false;
                }
            }
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationSuccessfullyCompleted")));
            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationSuccessfullyCompleted"), CommonNamespace.StringProvider.GetString("HARTCalibr_Calibration"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("Status_Success"));
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            try
            {
                // Sends 0 so an aborted run does not leave the loop fixed at 4, 20 or 10 mA; a
                // failure here is ignored, so it cannot replace the message already shown.
                if (outputCurrentFixed)
                    SetOutputCurrent(hartId, 0.0f);
            }
            catch (Exception exc)
            {
            }
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Measures the output at two points with the operator and fills a HARTVerificationData: fix 4
    /// mA, take the low reading, fix 20 mA, take the high reading, then release with 0. Device
    /// identity, reference resistor, method and time are copied in first. The results go to
    /// OnVerificationCompleted before the pass check, so _verificationData holds the readings even
    /// when verification fails; the return value is true only when both points pass.
    /// </summary>
    private bool Verification(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data, byte AdapterVersion)
    {
        bool outputCurrentFixed = false;
        try
        {
            int nBytesRead = 0;
            int j, requestAttempts = 3;
            int i;
            byte[] inputBuffer = new byte[0x400];
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
            HARTVerificationData results = new HARTVerificationData();
            ILogger logger = _interParameters.MainManager;
            byte[] cmd;
            float current = 0.0f;
            float currentSet = 0.0f;
            byte partnum = 0;
            DoubleByReference val1 = new DoubleByReference();
            DoubleByReference val2 = new DoubleByReference();
            string title = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_Verification"));
            string s = title;
            _mainWnd.SetStatusInfo_Status(s);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
            results.Clear();
            results.Du = data.Du;
            results.MaxFlow = data.MaxFlow;
            results.Serial = data.Serial;
            results.DevType = data.DevType;
            // TYPE_PIP90 gives 0; any other type gives 2 when the adapter version byte from
            // command 0 is 10 or more and 1 below that, e.g. 9 gives 1 and 12 gives 2. GetHARTData
            // later prints one adapter name for 2 and another for every other value.
            switch (results.DevType)
            {
                case (ushort)(MainWindow.tBrilatoDeviceType.TYPE_PIP90):
                    results.AdapterType = 0; break;
                default:
                    if (AdapterVersion >= 10)
                        results.AdapterType = 2;
                    else
                        results.AdapterType = 1;
                    break;
            }
            Array.Copy(hartId, 0, results.HartId, 0, results.HartId.Length);
            Array.Copy(uniqueId, 0, results.UniqueId, 0, results.UniqueId.Length);
            results.EtalonResistor = (float)_mainWnd.AppSettings.Common.EtalonResistor;
            results.Date = DateTime.Now;
            results.Method = _mainWnd.AppSettings.Common.Method;
            _mainWnd.OnShowBusyIndicator();
            for (i = 0; i < 5; i++)
            {
                switch (i)
                {
                    case 0:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = 4;
                        // The status line shows a reference discharge of 0 for the 4 mA point.
                        s = string.Format("{0}: {1} {2}",
                          title,
                          CommonNamespace.StringProvider.GetString("HARTCalibr_SetReferenceDischarge"),
                          CommonNamespace.FloatFormatter.Set(0f, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 1:
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_ActualVoltageInquire"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        if (!_mainWnd.RequestUserInputMeasurment(currentSet, val1, val2, CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationPoint1")))
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationRejection"));
                        if (_mainWnd.AppSettings.Common.Method == AppSettings_Common.tMethod.voltage_method)
                        {
                            results.CurrentLow = val1.Value / val2.Value;
                            results.VoltageLow = val1.Value;
                            results.ResistanceLow = val2.Value;
                        }
                        else
                        {
                            results.CurrentLow = val1.Value;
                            results.ResistanceLow = 0;
                            results.VoltageLow = 0;
                        }
                        s = string.Format("{0}: {1} {2}",
                          title,
                          CommonNamespace.StringProvider.GetString("HARTCalibr_SetActualCurrent"),
                          CommonNamespace.FloatFormatter.SetD(results.CurrentLow, "F4"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        // Records the low reading and moves on without sending a command.
                        continue;
                    case 2:
                        partnum = CONST_OUT_CURRENT;
                        // The status line shows data.MaxFlow as the discharge that matches 20 mA.
                        currentSet = 20;
                        s = string.Format("{0}: {1} {2}",
                          title,
                          CommonNamespace.StringProvider.GetString("HARTCalibr_SetReferenceDischarge"),
                          CommonNamespace.FloatFormatter.Set(data.MaxFlow, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    case 3:
                        s = string.Format("{0}: {1}", title, CommonNamespace.StringProvider.GetString("HARTCalibr_ActualVoltageInquire"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        if (!_mainWnd.RequestUserInputMeasurment(currentSet, val1, val2, CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationPoint2")))
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationRejection"));
                        if (_mainWnd.AppSettings.Common.Method == AppSettings_Common.tMethod.voltage_method)
                        {
                            results.CurrentHigh = val1.Value / val2.Value;
                            results.VoltageHigh = val1.Value;
                            results.ResistanceHigh = val2.Value;
                        }
                        else
                        {
                            results.CurrentHigh = val1.Value;
                            results.ResistanceHigh = 0;
                            results.VoltageHigh = 0;
                        }
                        s = string.Format("{0}: {1} {2}",
                          title,
                          CommonNamespace.StringProvider.GetString("HARTCalibr_SetActualCurrent"),
                          CommonNamespace.FloatFormatter.SetD(results.CurrentHigh, "F4"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        // Unlike step 1 this step ends with break, so the command 40 frame for 20
                        // mA from step 2 is sent again after the high reading.
                        break;
                    case 4:
                        partnum = CONST_OUT_CURRENT;
                        currentSet = 0;
                        s = string.Format("{0}: {1} {2}",
                          title,
                          CommonNamespace.StringProvider.GetString("HARTCalibr_SetCurrent"),
                          CommonNamespace.FloatFormatter.Set(currentSet, "F1"));
                        _mainWnd.SetStatusInfo_Status(s);
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                        break;
                    default:
                        continue;
                }
                cmd = CalibrationCommand(partnum, currentSet, hartId);
                terr = ILoggerDescription.TypeError.no_error;
                for (j = 0; j < requestAttempts; j++)
                {
                    if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (!_stop)
                            throw new Exception(_commPort.GetStrLastError());
                        else
                            return false;
                    }
                    logger.OnDataExchange(
                                string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                                cmd,
                                0,
                                cmd.Length,
                                true);

                    nBytesRead = 0;
                    terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                    if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                    {
                        if (!_stop)
                            throw new Exception(_commPort.GetStrLastError());
                        else
                            return false;
                    }
                    if (terr != ILoggerDescription.TypeError.timeout_error)
                    {
                        if (!AnalizeCalibrationCommand(inputBuffer, nBytesRead, cmd, hartId, partnum, ref current))
                        {
                            if (j == requestAttempts - 1)
                            {
                                if (!_stop)
                                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationFault"));
                                else
                                    return false;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (partnum != CONST_OUT_CURRENT)
                            break;
                        else
                            outputCurrentFixed = (currentSet != 0);
                        break;
                    }
                }
                if (terr != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                    else
                        return false;
                }
            }
            OnVerificationCompleted(results);
            // Pass limits come from HARTVerificationData.VerificationPassed, and both points must
            // pass.
            bool verificationPassed =
              results.VerificationPassed(HARTVerificationData.tPoint.Low) &&
              results.VerificationPassed(HARTVerificationData.tPoint.High);
            if (verificationPassed)
            {
                s = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationSuccessfullyCompleted"));
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                _mainWnd.SetStatusInfo_Status(s);
            }
            else
            {
                s = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationFailed"));
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                _mainWnd.SetStatusInfo_Status(s);
                _mainWnd.MyMessageBox(s, CommonNamespace.StringProvider.GetString("HARTCalibr_Verification"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return verificationPassed;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            try
            {
                if (outputCurrentFixed)
                    SetOutputCurrent(hartId, 0.0f);
            }
            catch (Exception exc)
            {
            }
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Sends command 35 with minFlow and maxFlow up to three times and accepts the first reply
    /// AnalizeSettingDynamicRangeCommand parses. A bad reply on the last attempt raises an error,
    /// and a timeout on the last attempt is turned into a Timeout error after the loop. Failures
    /// show a message and return false; after Stop they return false quietly.
    /// </summary>
    private bool SettingDynamicRange(byte[] hartId, byte[] uniqueId, float minFlow, float maxFlow)
    {
        ILogger logger = _interParameters.MainManager;
        int nBytesRead = 0;
        int j, requestAttempts = 3;
        byte[] inputBuffer = new byte[0x400];
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} [HART min={1} max={2}]", CommonNamespace.StringProvider.GetString("HARTCalibr_DynamicRangeSetup"), CommonNamespace.FloatFormatter.Set(minFlow, "F1"), CommonNamespace.FloatFormatter.Set(maxFlow, "F1")));
        try
        {
            var cmd = SetDynamicRangeCommand(minFlow, maxFlow, hartId);
            terr = ILoggerDescription.TypeError.no_error;
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                // A bad reply before the last attempt falls through, and the loop simply tries
                // again.
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (AnalizeSettingDynamicRangeCommand(inputBuffer, nBytesRead, cmd, hartId))
                        break;
                    if (j == requestAttempts - 1)
                    {
                        if (!_stop)
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeFault"));
                        else
                            return false;
                    }
                }
            }
            // Still an error only when the last attempt timed out; every other way out of the loop
            // has returned, thrown or broken on success.
            if (terr != ILoggerDescription.TypeError.no_error)
            {
                if (!_stop)
                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                else
                    return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }
    /// <summary>
    /// Reads the range back with command 15 under the same retry rules as SettingDynamicRange; on
    /// success minFlow and maxFlow hold the decoded values. Transaction compares them with the
    /// range just written, and SetImitationDischarge scales a flow into a current with them.
    /// </summary>
    private bool GettingDynamicRange(byte[] hartId, byte[] uniqueId, ref float minFlow, ref float maxFlow)
    {
        ILogger logger = _interParameters.MainManager;
        int nBytesRead = 0;
        int j, requestAttempts = 3;
        byte[] inputBuffer = new byte[0x400];
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_DynamicRangeGet")));
        try
        {
            var cmd = GetDynamicRangeCommand(hartId);
            terr = ILoggerDescription.TypeError.no_error;
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (AnalizeGettingDynamicRangeCommand(inputBuffer, nBytesRead, cmd, hartId, ref minFlow, ref maxFlow))
                        break;
                    if (j == requestAttempts - 1)
                    {
                        if (!_stop)
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeFault"));
                        else
                            return false;
                    }
                }
            }
            if (terr != ILoggerDescription.TypeError.no_error)
            {
                if (!_stop)
                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                else
                    return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }
    /// <summary>
    /// Reads a maximum-flow value with command 14 under the same retry rules; SetDynamicRange
    /// checks the requested range against it.
    /// </summary>
    private bool GetMaxFlowFromHART(byte[] hartId, byte[] uniqueId, ref float maxFlow)
    {
        ILogger logger = _interParameters.MainManager;
        int nBytesRead = 0;
        int j, requestAttempts = 3;
        byte[] inputBuffer = new byte[0x400];
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_GetMaxFlowFromFlowmeter")));
        try
        {
            var cmd = GetMaxFlowFromHartBoard(hartId);
            terr = ILoggerDescription.TypeError.no_error;
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (GetMaxFlowFromHARTCommand(inputBuffer, nBytesRead, cmd, hartId, ref maxFlow))
                        break;
                    if (j == requestAttempts - 1)
                    {
                        if (!_stop)
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeFault"));
                        else
                            return false;
                    }
                }
            }
            if (terr != ILoggerDescription.TypeError.no_error)
            {
                if (!_stop)
                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                else
                    return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }

    /// <summary>
    /// Wraps OnGetBindingData with the busy indicator and status text; returns true only when the
    /// operator confirmed the dialog.
    /// </summary>
    private bool Binding(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data)
    {
        bool res;
        try
        {
            _mainWnd.OnShowBusyIndicator();
            _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("HARTCalibr_GetDeviceData"));
            if (OnGetBindingData(hartId, uniqueId, data))
            {
                _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("Status_Success"));
                res = true;
            }
            else
            {
                res = false;
            }
            return res;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }

    private delegate bool OnGetBindingDataDelegate(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data);
    /// <summary>
    /// Runs GetBindingData on the UI thread: directly when already there, otherwise through a
    /// synchronous Dispatcher.Invoke of itself. Returns false without a dialog once the main window
    /// is closed or this window is not initialized, and on any exception.
    /// </summary>
    bool OnGetBindingData(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data)
    {
        bool res;
        try
        {
            if (!_mainWnd.IsClosed)
            {
                if (this.Dispatcher.CheckAccess() == true)
                {
                    res = GetBindingData(hartId, uniqueId, data);
                }
                else
                {
                    if (this.IsInitialized && !_mainWnd.IsClosed)
                    {
                        res = (bool)this.Dispatcher.Invoke(new OnGetBindingDataDelegate(OnGetBindingData), hartId, uniqueId, data);
                    }
                    else
                    {
                        res = false;
                    }
                }
            }
            else
            {
                res = false;
            }
        }
        catch (Exception exc)
        {
            res = false;
        }
        return res;
    }
    /// <summary>
    /// Opens the dialog in Partial mode and, on OK, remembers the entered Du and MaxFlow as
    /// defaults for the next dialog.
    /// </summary>
    bool GetBindingData(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data)
    {
        WindowBindingData.tInputType inputType = WindowBindingData.tInputType.Partial;
        if (GetBindingDataInt(hartId, uniqueId, data, inputType))
        {
            _defaultDu = data.Du;
            _defaultMaxFlow = data.MaxFlow;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Shows WindowBindingData owned by the main window and seeded with the remembered defaults; on
    /// OK it copies the entered values and both IDs into data, otherwise data is left untouched and
    /// false is returned.
    /// </summary>
    bool GetBindingDataInt(byte[] hartId, byte[] uniqueId, WindowCategoriesHARTCalibration_BrilatoAttributes data, WindowBindingData.tInputType inputType)
    {
        try
        {
            var wnd = new WindowBindingData(inputType, _mainWnd, _defaultDu, _defaultMaxFlow);
            wnd.Owner = _mainWnd;
            if (wnd.ShowDialog() == true)
            {
                data.Du = wnd.Du;
                data.MaxFlow = wnd.MaxFlow;
                data.Serial = wnd.Serial;
                data.DevType = wnd.DevType;
                // Copies exactly as many bytes as data's arrays hold, 5 and 8.
                Array.Copy(hartId, 0, data.HartId, 0, data.HartId.Length);
                Array.Copy(uniqueId, 0, data.UniqueId, 0, data.UniqueId.Length);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }
    /// <summary>
    /// Reads the device type and version over the BrilatoDevice link, checks the requested range
    /// against the value command 14 returns, and then writes it with SettingDynamicRange. Each end
    /// is compared by magnitude, so a negative minFlow is allowed within the same limit. Rejections
    /// and read errors show a message and return false.
    /// </summary>
    private bool SetDynamicRange(byte[] hartId, byte[] uniqueId, float minFlow, float maxFlow)
    {
        float currentMaxFlow, newMaxFlow, maxFlowFromHart, final_max_setting;
        ILogger logger;
        BrilatoDevice_ParamsDescr.Param pMaxFlow = null;
        BrilatoDevice brilato = _mainWnd.Main.MainManager.BrilatoDevice;
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.no_error;
        BrilatoDevice.BrilatoDevice_WriteDataParams Params4Write = new BrilatoDevice.BrilatoDevice_WriteDataParams();
        string s;
        try
        {
            currentMaxFlow = newMaxFlow = maxFlowFromHart = final_max_setting = 0;
            pMaxFlow = null;
            s = string.Format("{0} [{1}-{2}]",
              CommonNamespace.StringProvider.GetString("HARTCalibr_DynamicRangeSetup"),
              CommonNamespace.FloatFormatter.Set(minFlow, "F1"),
              CommonNamespace.FloatFormatter.Set(maxFlow, "F1"));
            bool checkmaxflow = true;
            checkmaxflow = false;
            logger = _interParameters.MainManager;
            _mainWnd.OnShowBusyIndicator();
            _mainWnd.SetStatusInfo_Status(s);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
            // Cleared before any parameter write, so only a completion notice for this sequence
            // can set it.
            _writeSuccess = false;

            // Marks the write set with this window; OnWritingCompletedNotifier acts only on
            // notices whose Params4WriteCaller is this window.
            Params4Write.Sender = this;
            //ModbusOverHARTFunc
            _mainWnd.Main.MainManager.CommunicationProtocol.HartID = hartId;
            // Runs after the protocol was given the long address read by command 0;
            // ReadSerialAndDuAndMaxFlow and CheckImpulseOutputs open with the same two steps
            // before their register reads.
            brilato.ResetStateMachine();
            //get device type and version
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterVersion"));
            // Device type and version are taken from brilato only after this read succeeds;
            // GetGeneration then selects the parameter variants used.
            if ((terr = this.ReadDataDiapason(
                                          0,
                                          3,
                                          Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
            {
                // A timeout gets a fixed timeout text; any other error shows the device's last
                // error string. The same split follows every register read in this class.
                if (terr != ILoggerDescription.TypeError.timeout_error)
                    _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            UInt16 devtype = brilato.GetDeviceType();
            UInt16 version = brilato.GetSoftwareVersion();
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}-{2}", CommonNamespace.StringProvider.GetString("HARTCalibr_FlowmeterVersionRead"), devtype.ToString("X4"), brilato.Format_Version(version)));
            switch (devtype)
            {
                case (UInt16)(MainWindow.tBrilatoDeviceType.TYPE_PIP90): checkmaxflow = false; break;
            }

            if (checkmaxflow)
            {
                //new maxflow
                newMaxFlow = BrilatoDevice_TypeSizes.Get().GetNearestMaxFlow(maxFlow);
                if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
                {
                    pMaxFlow = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowFloat);
                    Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(pMaxFlow, newMaxFlow));
                    final_max_setting = newMaxFlow;
                }
                else
                {
                    pMaxFlow = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowInt);
                    Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(pMaxFlow, (UInt16)newMaxFlow));
                    final_max_setting = (UInt16)newMaxFlow;
                }
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterMaxFlow"));
                if ((terr = ReadDataDiapason(
                                          pMaxFlow.Addr,
                                          (uint)(pMaxFlow.Length / 2),
                                          Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                {
                    if (terr != ILoggerDescription.TypeError.timeout_error)
                        _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else
                        _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
                {
                    currentMaxFlow = brilato.GetMaxFlowFloat();
                }
                else
                {
                    currentMaxFlow = brilato.GetMaxFlowInt();
                }
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_FlowmeterMaxFlowRead"), CommonNamespace.FloatFormatter.Set(currentMaxFlow, "F1")));

                if (currentMaxFlow != newMaxFlow)
                {
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} [{1}]", CommonNamespace.StringProvider.GetString("HARTCalibr_WriteFlowmeterMaxFlow"), CommonNamespace.FloatFormatter.Set(newMaxFlow, "F1")));
                    brilato.Params4WriteWork = Params4Write;
                    if ((terr = brilato.WorkLoop_WriteParams()) != ILoggerDescription.TypeError.no_error)
                    {
                        if (terr != ILoggerDescription.TypeError.timeout_error)
                            _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        else
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                    if (_writeSuccess)
                    {
                        if (_mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_SwitchOffSwitchOn"), CommonNamespace.StringProvider.GetString("MessageBoxes_Confirmation"), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                            return false;
                    }
                    else
                        return false;
                }
                MessageBoxResult mbr;
                do
                {
                    if (!GetMaxFlowFromHART(hartId, uniqueId, ref maxFlowFromHart))
                        return false;
                    if (maxFlowFromHart == final_max_setting)
                        break;
                    mbr = _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_SwitchOffSwitchOn"), CommonNamespace.StringProvider.GetString("MessageBoxes_Confirmation"), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    if (mbr == MessageBoxResult.Cancel)
                        return false;
                } while (mbr != MessageBoxResult.Cancel);
            }
            else
            {
                // The limit is read from the device on each call, not taken from the Du table or
                // the stored MaxFlow.
                if (!GetMaxFlowFromHART(hartId, uniqueId, ref maxFlowFromHart))
                    return false;
                float minsignum = (minFlow < 0 ? -1.0f : 1.0f);
                // Each end of the range may be at most 1.25 times the magnitude read by command
                // 14, which maxFlowFromHart holds here. Example: a read of 72 gives a limit of 90;
                // 90 passes because the test is a strict >, and 90.1 fails. The message shows the
                // limit with the sign of the requested value, so a minFlow of -100 shows -90.
                if (Math.Abs(minFlow) > Math.Abs(maxFlowFromHart) * 1.25)
                {
                    s = string.Format("{0} (Q(4mA)={1}, Qmax={2})",
                      CommonNamespace.StringProvider.GetString("HARTCalibr_InvalidGMin"),
                      CommonNamespace.FloatFormatter.Set(minFlow, "F1"),
                      CommonNamespace.FloatFormatter.Set(maxFlowFromHart * 1.25f * minsignum, "F1"));
                    _mainWnd.MyMessageBox(s, CommonNamespace.StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                    return false;
                }
                float maxsignum = (maxFlow < 0 ? -1.0f : 1.0f);
                if (Math.Abs(maxFlow) > Math.Abs(maxFlowFromHart) * 1.25)
                {
                    s = string.Format("{0} (Q(20mA)={1}, Qmax={2})",
                      CommonNamespace.StringProvider.GetString("HARTCalibr_InvalidGMax"),
                      CommonNamespace.FloatFormatter.Set(maxFlow, "F1"),
                      CommonNamespace.FloatFormatter.Set(maxFlowFromHart * 1.25f * maxsignum, "F1"));
                    _mainWnd.MyMessageBox(s, CommonNamespace.StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                    return false;
                }
            }
            // Sent only after both ends passed the limit check; its own failures have already
            // shown a message.
            if (!SettingDynamicRange(hartId, uniqueId, minFlow, maxFlow))
                return false;
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeSuccessfullyCompleted"));
            _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeSuccessfullyCompleted"));
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Looks the raw value up in the OutputType list; a value not in the list is shown as
    /// unexpected value [n], e.g. unexpected value [7].
    /// </summary>
    private string GetStrOutputType(UInt16 val)
    {
        int i;
        ListDescriptor l = BrilatoDevice_Lists.Get().OutputType;
        i = l.Find(val);
        if (i != -1)
            return l.GetValueDisplay(i);
        return string.Format("unexpected value [{0}]", val);
    }
    /// <summary>
    /// Returns true at once for TYPE_PIP90. For other types, while _checkBrilatoParameters is set,
    /// it reads the F1 and F2 output types, the impulse weight and the diagnostics, and queues only
    /// the values that differ from their targets. DischargeImitation = 3.6 is always queued. After
    /// one confirmed write the flag stays false, so later runs in this window write only the 3.6
    /// value. The method ends with a Yes/No question, and any answer other than Yes returns false.
    /// </summary>
    private bool CheckImpulseOutputs(byte[] hartId, byte[] uniqueId)
    {
        UInt16 devtype = 0;
        //
        BrilatoDevice_ParamsDescr.Param f1type = null;
        BrilatoDevice_ParamsDescr.Param f2type = null;
        BrilatoDevice_ParamsDescr.Param weight = null;
        BrilatoDevice_ParamsDescr.Param currImit = null;
        BrilatoDevice_ParamsDescr.Param diag = null;
        //
        BrilatoDevice brilato = _mainWnd.Main.MainManager.BrilatoDevice;
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.no_error;
        BrilatoDevice.BrilatoDevice_WriteDataParams Params4Write = new BrilatoDevice.BrilatoDevice_WriteDataParams();
        try
        {
            string s = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_CheckOutputs"));
            bool checkImpulsable = true;
            {
                ILogger logger = _interParameters.MainManager;
                _mainWnd.OnShowBusyIndicator();
                _mainWnd.SetStatusInfo_Status(s);
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
                _writeSuccess = false;

                Params4Write.Sender = this;
                //ModbusOverHARTFunc
                _mainWnd.Main.MainManager.CommunicationProtocol.HartID = hartId;
                brilato.ResetStateMachine();
                //device type
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterVersion"));
                if ((terr = this.ReadDataDiapason(
                                              0,
                                              3,
                                              Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                {
                    if (terr != ILoggerDescription.TypeError.timeout_error)
                        _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else
                        _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                devtype = brilato.GetDeviceType();
                UInt16 version = brilato.GetSoftwareVersion();
                switch (devtype)
                {
                    case (UInt16)(MainWindow.tBrilatoDeviceType.TYPE_PIP90): checkImpulsable = false; break;
                }
                // TYPE_PIP90 returns here, before any parameter is read or written and before the
                // version is logged.
                if (!checkImpulsable)
                    return true;
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}-{2}", CommonNamespace.StringProvider.GetString("HARTCalibr_FlowmeterVersionRead"), devtype.ToString("X4"), brilato.Format_Version(version)));

                f1type = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.F1Type);
                f2type = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.F2Type);
                weight = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.ImpulseWeight);
                currImit = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.DischargeImitation);
                // Generation above 0 uses DiagnosticsMaskOff, older devices DiagnosticFlags; the
                // mask update below follows the same split.
                if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
                {
                    diag = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticsMaskOff);
                }
                else
                {
                    diag = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.DiagnosticFlags);
                }
                if (_checkBrilatoParameters)
                {
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterF1Type"));
                    // Each ReadDataDiapason loads the value into BrilatoDevice and the matching
                    // getter returns it next; the register count is the parameter length halved.
                    if ((terr = ReadDataDiapason(
                                              f1type.Addr,
                                              (uint)(f1type.Length / 2),
                                              Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (terr != ILoggerDescription.TypeError.timeout_error)
                            _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        else
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                    UInt16 val1 = brilato.GetF1OutputType();
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}: {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ValueRead"), GetStrOutputType(val1)));

                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterF2Type"));
                    if ((terr = ReadDataDiapason(
                                              f2type.Addr,
                                              (uint)(f2type.Length / 2),
                                              Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (terr != ILoggerDescription.TypeError.timeout_error)
                            _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        else
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                    UInt16 val2 = brilato.GetF2OutputType();
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}: {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ValueRead"), GetStrOutputType(val2)));

                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterKWeight"));
                    if ((terr = ReadDataDiapason(
                                              weight.Addr,
                                              (uint)(weight.Length / 2),
                                              Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (terr != ILoggerDescription.TypeError.timeout_error)
                            _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        else
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                    float val3 = brilato.GetImpulseWeight();
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}: {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ValueRead"), CommonNamespace.FloatFormatter.Set(val3)));

                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadDiagnostics"));
                    if ((terr = ReadDataDiapason(
                                              diag.Addr,
                                              (uint)(diag.Length / 2),
                                              Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
                    {
                        if (terr != ILoggerDescription.TypeError.timeout_error)
                            _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        else
                            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                    UInt32 diagMask, newDiagMask;
                    if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
                    {
                        diagMask = brilato.GetNamurmask_Off();
                        newDiagMask = diagMask;
                        // Newer devices keep only the bits of the value read that are also set in
                        // this fixed mask.
                        newDiagMask &= 0xFFFE3FEA;
                    }
                    else
                    {
                        diagMask = brilato.GetTestFlags();
                        newDiagMask = diagMask;
                        // Older devices clear these six flags in the value read and keep every
                        // other bit.
                        newDiagMask &= ~BrilatoDevice_Diagnostics.NO_WATER;
                        newDiagMask &= ~BrilatoDevice_Diagnostics.DIRTY_WARNING;
                        newDiagMask &= ~BrilatoDevice_Diagnostics.CONDUCTIVITY_ON;
                        newDiagMask &= ~BrilatoDevice_Diagnostics.ALGO_TEST_WATER;
                        newDiagMask &= ~BrilatoDevice_Diagnostics.MG_ERROR;
                        newDiagMask &= ~BrilatoDevice_Diagnostics.MG_WARNING;
                    }
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0}: 0x{1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ValueRead"), diagMask.ToString("X8")));
                    //

                    UInt16 newval1, newval2;
                    // Both outputs get the same target, list entry 8 in single-stand mode and
                    // entry 9 otherwise; GetValueInternal gives the raw value for that entry.
                    if (_mainWnd.AppSettings.Common.StandType == (int)MainWindow.tStandType.StandModeSingle)
                    {
                        newval1 = (UInt16)BrilatoDevice_Lists.Get().OutputType.GetValueInternal(8);
                        newval2 = (UInt16)BrilatoDevice_Lists.Get().OutputType.GetValueInternal(8);
                    }
                    else
                    {
                        newval1 = (UInt16)BrilatoDevice_Lists.Get().OutputType.GetValueInternal(9);
                        newval2 = (UInt16)BrilatoDevice_Lists.Get().OutputType.GetValueInternal(9);
                    }
                    float newval3 = 1.0f;

                    // Only values that differ from what was read are queued, so a device already
                    // set up gets just the discharge imitation write.
                    if (newval1 != val1)
                    {
                        Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(f1type, newval1));
                    }
                    if (newval2 != val2)
                    {
                        Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(f2type, newval2));
                    }
                    if (newval3 != val3)
                    {
                        Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(weight, newval3));
                    }
                    if (newDiagMask != diagMask)
                    {
                        Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(diag, newDiagMask));
                    }
                }
                float currImitVal = 3.6f;
                Params4Write.Params4Write.Add(new BrilatoDevice.BrilatoDevice_WriteData(currImit, currImitVal));
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_WriteValues"));
                brilato.Params4WriteWork = Params4Write;
                if ((terr = brilato.WorkLoop_WriteParams()) != ILoggerDescription.TypeError.no_error)
                {
                    if (terr != ILoggerDescription.TypeError.timeout_error)
                        _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else
                        _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                // A write loop that returned no error still fails here unless the completion
                // notice reported no parameters left.
                if (!_writeSuccess)
                    return false;
                if (_checkBrilatoParameters)
                    _checkBrilatoParameters = false;

                _mainWnd.SetStatusInfo_Status(CommonNamespace.StringProvider.GetString("OperationCompleted"));
                if (_mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_F1F2NonFault"), CommonNamespace.StringProvider.GetString("MessageBoxes_Confirmation"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return false;
                return true;
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }
    /// <summary>
    /// Last range entered in WindowDischargeRange, offered as the starting values next time; a new
    /// window starts at 0 to 10.
    /// </summary>
    private float _minArbitraryRange = 0.0f;
    private float _maxArbitraryRange = 10.0f;
    /// <summary>
    /// Main job: reads the address and unique ID, reads serial, device type, Du and MaxFlow,
    /// verifies both points, writes the dynamic range, reads it back and saves the record. Each
    /// failing step has already shown its message and just ends the job, so nothing is saved unless
    /// every step succeeded and the read-back range matches exactly.
    /// </summary>
    private void Transaction()
    {
        ILogger logger = _interParameters.MainManager;
        WindowCategoriesHARTCalibration_Pair pair = new WindowCategoriesHARTCalibration_Pair();
        WindowCategoriesHARTCalibration_BrilatoAttributes data = new WindowCategoriesHARTCalibration_BrilatoAttributes();
        byte[] hartId = new byte[5];
        byte[] uniqueId = new byte[8];
        float newMinFlow = 0.0f, newMaxFlow = 0.0f;
        float du = 0.0f, maxFlow = 0.0f;
        UInt32 serial = 0;
        UInt16 devtype = 0;
        string s = "";
        byte AdapterVersion = 0;
        // These two assignments decide the flow below: the DoCalibration branch is skipped and the
        // DoVerification branch runs, whatever the settings held before; they are not stored to
        // disk here.
        _mainWnd.AppSettings.Common.DoCalibration = false;
        _mainWnd.AppSettings.Common.DoVerification = true;
        // Clears the report to an empty form before the device is contacted.
        this.OnShowVerificationData(true);
        if (!RetrieveHARTId(ref hartId, ref AdapterVersion))
            return;
        if (!RetrieveUniqueId(hartId, ref uniqueId))
            return;
        if (_mainWnd.AppSettings.Common.DoCalibration)
            if (!Calibration(hartId))
                return;
        if (_mainWnd.AppSettings.Common.DoVerification)
        {
            // Reads identity and sizing from the device registers; the values go into data, which
            // Verification copies into the record.
            if (!ReadSerialAndDuAndMaxFlow(hartId, uniqueId, ref serial, ref devtype, ref du, ref maxFlow))
                return;
            data.Du = du; data.MaxFlow = maxFlow; data.Serial = serial; data.DevType = devtype;
            switch (data.DevType)
            {
                case (ushort)(MainWindow.tBrilatoDeviceType.TYPE_PIP90):
                    // TYPE_PIP90 takes MaxFlow from this Du table instead of the value read; Du is
                    // truncated to int, so 50.7 gives 72, and a Du not listed keeps the device's
                    // value.
                    switch ((int)(data.Du))
                    {
                        case 20: data.MaxFlow = 12.0f; break;
                        case 25: data.MaxFlow = 18.0f; break;
                        case 32: data.MaxFlow = 30.0f; break;
                        case 40: data.MaxFlow = 45.0f; break;
                        case 50: data.MaxFlow = 72.0f; break;
                        case 65: data.MaxFlow = 120.0f; break;
                        case 80: data.MaxFlow = 180.0f; break;
                        case 100: data.MaxFlow = 280.0f; break;
                        case 150: data.MaxFlow = 630.0f; break;
                        case 200: data.MaxFlow = 1200.0f; break;
                    }
                    break;
            }
            // A failed verification stops the job here, so no range is written and nothing is
            // saved, though OnVerificationCompleted has already copied the readings.
            if (!Verification(hartId, uniqueId, data, AdapterVersion))
                return;
            // Manual mode asks for both ends in WindowDischargeRange; otherwise the range is 0 to
            // the MaxFlow in data, which for TYPE_PIP90 is the table value.
            if (_mainWnd.AppSettings.Common.DynamicRangeManually)
            {
                if (!RetrieveArbitraryRange(pair, false))
                    return;
                newMinFlow = pair.Value1;
                newMaxFlow = pair.Value2;
            }
            else
            {
                newMinFlow = 0;
                newMaxFlow = data.MaxFlow;
            }
            if (!SetDynamicRange(hartId, uniqueId, newMinFlow, newMaxFlow))
                return;
            float verfMinFlow = 0.0f, verfMaxFlow = 0.0f;
            // Read back through command 15 to confirm what the device stored.
            if (!GettingDynamicRange(hartId, uniqueId, ref verfMinFlow, ref verfMaxFlow))
                return;
            // Exact float comparison between the values sent and those decoded from the command 15
            // reply; any difference stops the job with both pairs shown, before anything is saved.
            if ((verfMinFlow != newMinFlow) || (verfMaxFlow != newMaxFlow))
            {
                _mainWnd.MyMessageBox(string.Format("{0} [{1}/{2}, {3}/{4}]", CommonNamespace.StringProvider.GetString("HARTCalibr_DynamicRangeNotEqual"), verfMinFlow, newMinFlow, verfMaxFlow, newMaxFlow), CommonNamespace.StringProvider.GetString("HARTCalibr_Verification"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Completes the record copied by OnVerificationCompleted with the range actually
            // written, then saves it.
            _verificationData.DynRangeMin = newMinFlow;
            _verificationData.DynRangeMax = newMaxFlow;
            AddInfoToDatabase(_verificationData);
            s = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationSuccessfullyCompleted"));
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
            _mainWnd.SetStatusInfo_Status(s);
            // Replaces the empty form with the finished report.
            OnShowVerificationData(false);
            _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_VerificationSuccessfullyCompleted"), CommonNamespace.StringProvider.GetString("HARTCalibr_Verification"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }

    /// <summary>
    /// Reads what the port delivers within _readTimeout into inputBuffer, passing _stop by ref to
    /// the port read, and logs the bytes received. A timeout is logged and returned for the caller
    /// to retry; any other error is logged and returned, after a message box unless Stop was
    /// pressed. retval starts as logicerror_error, which is what comes back when the port read
    /// itself throws.
    /// </summary>
    private ILoggerDescription.TypeError ReadAnyData(CommPortClass commPort, byte[] inputBuffer, ref int nBytesRead)
    {
        ILogger logger = _interParameters.MainManager;
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error, retval = ILoggerDescription.TypeError.logicerror_error;
        try
        {
            terr = _commPort.ReadAnyData(inputBuffer, 0, inputBuffer.Length, _readTimeout, ref nBytesRead, ref _stop);
            switch (terr)
            {
                case ILoggerDescription.TypeError.no_error:
                    logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " In -> "),
                            inputBuffer,
                            0,
                            nBytesRead,
                            false);
                    retval = ILoggerDescription.TypeError.no_error;
                    break;
                case ILoggerDescription.TypeError.timeout_error:
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                    retval = terr;
                    break;
                default:
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, _commPort.GetStrLastError());
                    retval = terr;
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    return terr;
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
        }
        return retval;
    }

    /// <summary>
    /// Parses the short-frame reply to HART command 0. No long address is known yet, so only the
    /// checksum check is used, not ControlHARTOrdinaryFrame. The header must be delimiter 0x06,
    /// the address byte sent in the request, command 0 and byte count 0x18 (24 = 2 status + 22 data, with data from
    /// ind+6). The bytes at ind+7, ind+8 and ind+15..ind+17 make up the 5-byte address that every
    /// later long frame is sent to. The byte at ind+12 is returned as AdapterVersion, which later
    /// sets AdapterType.
    /// </summary>
    private bool AnalizeHARTId(byte[] inputBuffer, int nBytesRead, byte[] hartId, ref byte AdapterVersion)
    {
        int ind = -1;
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTCrc(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;

            if (inputBuffer[ind + 0] != 0x06 || inputBuffer[ind + 1] != (byte)(128 + _mainWnd.AppSettings.Common.HartAddr))
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_MismatchInBytes0and1"));
                return false;
            }
            if (inputBuffer[ind + 2] != 0)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte2Mismatch"));
                return false;
            }

            if (inputBuffer[ind + 3] != 0x18)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte3Mismatch"));
                return false;
            }
            hartId[0] = inputBuffer[ind + 7];
            hartId[1] = inputBuffer[ind + 8];
            AdapterVersion = inputBuffer[ind + 12];
            hartId[2] = inputBuffer[ind + 15];
            hartId[3] = inputBuffer[ind + 16];
            hartId[4] = inputBuffer[ind + 17];
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("Success, HART ID {0} {1} {2} {3} {4}", hartId[0].ToString("X2"), hartId[1].ToString("X2"), hartId[2].ToString("X2"), hartId[3].ToString("X2"), hartId[4].ToString("X2")));
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts a checksum-valid long frame from this address whose command byte is 13 and byte
    /// count 0x17 (23). The unique ID is the 8 bytes from ind+16, data bytes 6 to 13 after the two
    /// status bytes at ind+8 and ind+9.
    /// </summary>
    private bool AnalizeUniqueId(byte[] inputBuffer, int nBytesRead, byte[] hartId, byte[] uniqueId)
    {
        int k, ind = -1;
        ILogger logger = _interParameters.MainManager;
        byte cmd = 13;
        try
        {
            if (!ControlHARTOrdinaryFrame(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 6] != cmd)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte6Mismatch"));
                return false;
            }
            if (inputBuffer[ind + 7] != 0x17)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte7Mismatch"));
                return false;
            }
            for (k = 0; k < 8; k++)
                uniqueId[k] = inputBuffer[ind + 16 + k];
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("Success, Unique ID {0} {1} {2} {3} {4} {5} {6} {7}", uniqueId[0].ToString("X2"), uniqueId[1].ToString("X2"), uniqueId[2].ToString("X2"), uniqueId[3].ToString("X2"), uniqueId[4].ToString("X2"), uniqueId[5].ToString("X2"), uniqueId[6].ToString("X2"), uniqueId[7].ToString("X2")));
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts a long-frame reply from this address that echoes the command byte sent and has byte
    /// count 6: two status bytes and a 4-byte float at ind+10. The float is reversed into host
    /// order and logged as calibrated for 45 and 46 or as set for 40; an exception while decoding
    /// is swallowed and the reply still counts as valid.
    /// </summary>
    private bool AnalizeCalibrationCommand(byte[] inputBuffer, int nBytesRead, byte[] outputBuffer, byte[] hartId, byte cmd, ref float current)
    {
        int ind = -1;
        byte[] bytes = new byte[4];
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTOrdinaryFrame(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 6] != cmd)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte6Mismatch"));
                return false;
            }
            if (inputBuffer[ind + 7] != 0x06)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte7Mismatch"));
                return false;
            }
            try
            {
                Array.Copy(inputBuffer, ind + 10, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                current = BitConverter.ToSingle(bytes, 0);
                if (cmd == CONST_CURRENT_LOW || cmd == CONST_CURRENT_HIGH)
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1} {2}", CommonNamespace.StringProvider.GetString("HARTCalibr_CurrentWasCalibrated"), CommonNamespace.FloatFormatter.Set(current, "F5"), "mA"));
                else
                    logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1} {2}", CommonNamespace.StringProvider.GetString("HARTCalibr_CurrentWasSet"), CommonNamespace.FloatFormatter.Set(current, "F5"), "mA"));
            }
            catch (Exception exc)
            {
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts a command 35 (0x23) reply with byte count 11: two status bytes, one byte at ind+10,
    /// then the upper value at ind+11 and the lower value at ind+15. The decoded values are only
    /// logged; a decoding exception is swallowed and the reply still counts as valid.
    /// </summary>
    private bool AnalizeSettingDynamicRangeCommand(byte[] inputBuffer, int nBytesRead, byte[] outputBuffer, byte[] hartId)
    {
        int ind = -1;
        byte[] bytes = new byte[4];
        float minFlow, maxFlow;
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTOrdinaryFrame(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 6] != 0x23)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte6Mismatch"));
                return false;
            }
            if (inputBuffer[ind + 7] != 0x0B)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte7Mismatch"));
                return false;
            }
            try
            {
                //max
                Array.Copy(inputBuffer, ind + 11, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                maxFlow = BitConverter.ToSingle(bytes, 0);
                //min
                Array.Copy(inputBuffer, ind + 15, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                minFlow = BitConverter.ToSingle(bytes, 0);
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("min={0} max={1}", CommonNamespace.FloatFormatter.Set(minFlow, "F1"), CommonNamespace.FloatFormatter.Set(maxFlow, "F1")));
            }
            catch (Exception exc)
            {
            }
        }
        catch (Exception exc)
        {

            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts a command 15 (0x0F) reply with byte count 20 and decodes the upper value at ind+13
    /// and the lower value at ind+17 into the ref arguments. A decoding exception is swallowed, so
    /// an argument not yet assigned keeps the caller's value, and true is still returned.
    /// </summary>
    private bool AnalizeGettingDynamicRangeCommand(byte[] inputBuffer, int nBytesRead, byte[] outputBuffer, byte[] hartId, ref float minFlow, ref float maxFlow)
    {
        int ind = -1;
        byte[] bytes = new byte[4];
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTOrdinaryFrame(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 6] != 0x0F)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte6Mismatch"));
                return false;
            }
            if (inputBuffer[ind + 7] != 0x14)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte7Mismatch"));
                return false;
            }
            try
            {
                Array.Copy(inputBuffer, ind + 13, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                maxFlow = BitConverter.ToSingle(bytes, 0);
                Array.Copy(inputBuffer, ind + 17, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                minFlow = BitConverter.ToSingle(bytes, 0);
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("Dynamic range min={0} max={1}", CommonNamespace.FloatFormatter.Set(minFlow, "F1"), CommonNamespace.FloatFormatter.Set(maxFlow, "F1")));
            }
            catch (Exception exc)
            {
            }
        }
        catch (Exception exc)
        {

            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts a command 14 (0x0E) reply with byte count 18 and decodes the float at ind+14, data
    /// offset 4 after the status bytes, into maxFlow.
    /// </summary>
    private bool GetMaxFlowFromHARTCommand(byte[] inputBuffer, int nBytesRead, byte[] outputBuffer, byte[] hartId, ref float maxFlow)
    {
        int ind = -1;
        byte[] bytes = new byte[4];
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTOrdinaryFrame(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 6] != 0x0E)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte6Mismatch"));
                return false;
            }
            if (inputBuffer[ind + 7] != 0x12)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte7Mismatch"));
                return false;
            }
            try
            {
                Array.Copy(inputBuffer, ind + 14, bytes, 0, 4);
                CommonNamespace.Common.ReverseBytes(bytes, 0, 4);
                maxFlow = BitConverter.ToSingle(bytes, 0);
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("Max flow read {0}", CommonNamespace.FloatFormatter.Set(maxFlow, "F1")));
            }
            catch (Exception exc)
            {
            }
        }
        catch (Exception exc)
        {

            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        return true;
    }

    #region Form controls handling
    /// <summary>
    /// Sets the toolbar captions from localized strings.
    /// </summary>
    private void InitControls()
    {
        toolbarExecuteText.Content = CommonNamespace.StringProvider.GetString(CommonNamespace.StringProvider.Toolbar_Execute);
        toolbarResetText.Content = CommonNamespace.StringProvider.GetString(CommonNamespace.StringProvider.Toolbar_Stop);
        try
        {
            System.IO.Ports.SerialPort.GetPortNames();
        }
        catch (Exception exc)
        {
        }
    }

    #endregion

    /// <summary>
    /// Mirrors four AppSettings.Common flags into the checkboxes and collapses their panel again.
    /// </summary>
    internal void UpdateCheckBoxes()
    {
      this.checkDoCalibration.IsChecked = _mainWnd.AppSettings.Common.DoCalibration;
      this.checkDoVerification.IsChecked = _mainWnd.AppSettings.Common.DoVerification;
      this.checkDoManualInput.IsChecked = _mainWnd.AppSettings.Common.EnterParamsManually;
      this.checkDynamicRangeManually.IsChecked = _mainWnd.AppSettings.Common.DynamicRangeManually;
      this.checkBoxesPanel.Visibility = Visibility.Collapsed;
    }

    private void SetControls()
    {
      UpdateCheckBoxes();
    }

    private ObservableCollection<WindowCategoriesHARTCalibration_ReportDataStorage> _docsarray = new ObservableCollection<WindowCategoriesHARTCalibration_ReportDataStorage>();
    /// <summary>
    /// Reports currently shown: UpdateVerificationData keeps exactly one item here, null for an
    /// empty form, and CreateFixedDocument prints from this list.
    /// </summary>
    private List<HARTVerificationData> _verificationDataArray = new List<HARTVerificationData>();
    /// <summary>
    /// The single record this window shows and saves; OnVerificationCompleted copies results into
    /// it and Transaction adds the range before saving.
    /// </summary>
    private HARTVerificationData _verificationData = new HARTVerificationData();

    /// <summary>
    /// Renders each item through a temporary WindowReportData3, moves its ReportContent into the
    /// viewer and closes the helper window; a null item is passed to the report as is. The zoom is
    /// reapplied afterwards so new pages match the current size.
    /// </summary>
    private void AddDocument(List<HARTVerificationData> data)
    {
      try
      {
        for (int i = 0; i < data.Count; i++)
        {
          WindowReportData3 w = new WindowReportData3();
          w.Data = data[i];
          w.ForceUpdate();
          w.DetachContent();
          _documentViewer.AddDocument(w.ReportContent);
          w.Close();
          w = null;
        }

        Zoom(_zoomfactor);
      }
      catch (Exception exc)
      {
        _mainWnd.ShowExceptionMessageBox(exc.Message);
      }
    }
    #region Delegates
    private delegate void OnStartStopProcessDelegate(bool start);
    #endregion
    /// <summary>
    /// Toggles Execute and Stop for a run start (true) or end (false), marshalling to the UI thread
    /// with a synchronous Dispatcher.Invoke when called from the worker. Does nothing once the main
    /// window is closed; errors are ignored.
    /// </summary>
    private void OnStartStopProcess(bool start)
    {
      try
      {
        if (!this._mainWnd.IsClosed)
        {
          if (this.Dispatcher.CheckAccess() == true)
          {
            this.toolbarExecute.IsEnabled = !start;
            this.toolbarStop.IsEnabled = start;
          }
          else
          {
            if ((this.IsInitialized) && (!this._mainWnd.IsClosed))
              this.Dispatcher.Invoke(new OnStartStopProcessDelegate(this.OnStartStopProcess), start);
          }
        }
      }
      catch (Exception exc)
      {
      }
    }

    /// <summary>
    /// Copies the finished measurements into _verificationData with CopyFrom instead of keeping the
    /// caller's object.
    /// </summary>
    internal void OnVerificationCompleted(HARTVerificationData results)
    {
      _verificationData.CopyFrom(results);
    }

    #region Delegates

    private delegate void OnShowVerificationDataDelegate(bool empty);
    #endregion

    /// <summary>
    /// Same UI-thread marshalling as OnStartStopProcess; empty true shows a blank form, false shows
    /// _verificationData.
    /// </summary>
    internal void OnShowVerificationData(bool empty)
    {
      try
      {
        if (!this._mainWnd.IsClosed)
        {
          if (this.Dispatcher.CheckAccess() == true)
          {
            UpdateVerificationData(empty);
          }
          else
          {
            if ((this.IsInitialized) && (!this._mainWnd.IsClosed))
              this.Dispatcher.Invoke(new OnShowVerificationDataDelegate(this.OnShowVerificationData), empty);
          }
        }
      }
      catch (Exception exc)
      {
      }
    }

    /// <summary>
    /// Replaces the viewer's pages with exactly one report and keeps the same item in
    /// _verificationDataArray, so printing renders what is shown.
    /// </summary>
    private void UpdateVerificationData(bool empty)
    {
      this._docsarray.Clear();
      this._verificationDataArray.Clear();
      this._verificationDataArray.Add(!empty ? _verificationData : null);
      this._documentViewer.Clear();
      AddDocument(_verificationDataArray);
    }

    /// <summary>
    /// Uses only notices whose argument is exactly an InterParameters and whose caller is this
    /// window; success means no parameters were left unwritten, so a WriteParamsLeft count of 0
    /// gives true and 1 gives false.
    /// </summary>
    public void OnWritingCompletedNotifier(object sender, EventArgs e)
    {
        try
        {
            if (e.GetType() == typeof(TalreVel.Source.InterParameters))
            {
                TalreVel.Source.InterParameters ip = e as TalreVel.Source.InterParameters;
                if (ip.Params4WriteCaller == this)
                    _writeSuccess = (ip.WriteParamsLeft.Count == 0);
            }
        }
        catch (Exception exc)
        {

        }
    }
    /// <summary>
    /// Empties the viewer and forces a garbage collection on quit; errors are ignored.
    /// </summary>
    public void OnQuitApplication(object sender, EventArgs e)
    {
        try
        {
            this._documentViewer.Clear();
            GC.Collect();
        }
        catch (Exception exc)
        {

        }
    }
    /// <summary>
    /// Creates a new DBHart_Helper with the main window's database settings for each call.
    /// </summary>
    private bool CheckDBConnection()
    {
        bool res = false;
        TalreVel.DB.DBHart_Helper dbHelper = new TalreVel.DB.DBHart_Helper(_mainWnd, _mainWnd.MySQLDBSettings);
        res = dbHelper.CheckDBConnection();
        dbHelper = null;
        return res;
    }
    private void CreateVerificationTable()
    {
        TalreVel.DB.DBHart_Helper dbHelper = new TalreVel.DB.DBHart_Helper(_mainWnd, _mainWnd.MySQLDBSettings);
        dbHelper.CreateHARTVerificationTable();
        dbHelper = null;
    }
    /// <summary>
    /// Maps the record onto a DBHart_VerificationTbl_Data row: q1 is 0 and q2 is MaxFlow, e1/e2,
    /// er1/er2 and c1/c2 come from the HARTVerificationData error, limit and pass methods for each
    /// point, bound is 1 and datetime is tick 0. The id returned by HARTVerificationRecord_Add is
    /// written back to verificationData.Id.
    /// </summary>
    private bool AddVerificationData(HARTVerificationData verificationData)
    {
        long id = -1;
        bool res = false;
        TalreVel.DB.DBHart_Helper dbHelper = new TalreVel.DB.DBHart_Helper(_mainWnd, _mainWnd.MySQLDBSettings);
        TalreVel.DB.DBHart_VerificationTbl_Data VD = new TalreVel.DB.DBHart_VerificationTbl_Data();
        Array.Copy(verificationData.UniqueId, 0, VD.uniqueId, 0, VD.uniqueId.Length);        
        VD.datetime = new DateTime(0);
        VD.serial = verificationData.Serial;
        VD.devtype = verificationData.DevType;
        VD.du = verificationData.Du;
        VD.maxflow = verificationData.MaxFlow;
        VD.bound = 1;
        VD.etalonr = verificationData.EtalonResistor;
        VD.method = verificationData.Method;
        VD.adaptertype = verificationData.AdapterType;
        VD.q1 = 0;
        VD.q2 = verificationData.MaxFlow;
        VD.u1 = verificationData.VoltageLow;
        VD.u2 = verificationData.VoltageHigh;
        VD.i1 = verificationData.CurrentLow;
        VD.i2 = verificationData.CurrentHigh;
        VD.r1 = verificationData.ResistanceLow;
        VD.r2 = verificationData.ResistanceHigh;
        VD.e1 = verificationData.GetError(HARTVerificationData.tPoint.Low);
        VD.e2 = verificationData.GetError(HARTVerificationData.tPoint.High);
        VD.er1 = verificationData.GetErrorAbsLimit(HARTVerificationData.tPoint.Low);
        VD.er2 = verificationData.GetErrorAbsLimit(HARTVerificationData.tPoint.High);
        VD.c1 = verificationData.VerificationPassed(HARTVerificationData.tPoint.Low);
        VD.c2 = verificationData.VerificationPassed(HARTVerificationData.tPoint.High);
        VD.dr1 = verificationData.DynRangeMin;
        VD.dr2 = verificationData.DynRangeMax;
        res = dbHelper.HARTVerificationRecord_Add(VD, ref id);
        verificationData.Id = id;
        dbHelper = null;
        return res;
    }
    /// <summary>
    /// Adds one database row for the record; any exception gives false without a message.
    /// </summary>
    private bool AddInfoToDatabase(HARTVerificationData verificationData)
    {
        try
        {
            bool mustCreateTable = false;
            _mainWnd.OnShowBusyIndicator();
            if (mustCreateTable)
                CreateVerificationTable();
            return AddVerificationData(verificationData);
        }
        catch (Exception exc) { return false; }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }

    /// <summary>
    /// Posts the Main job only when no run is in progress and InterParameters is set; with both
    /// DoCalibration and DoVerification off it shows a hint instead.
    /// </summary>
    private void toolbarExecute_Click(object sender, RoutedEventArgs e)
    {
        if (!Busy && _interParameters != null)
        {
            if (!_mainWnd.AppSettings.Common.DoCalibration && !_mainWnd.AppSettings.Common.DoVerification)
            {
                _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("HARTCalibr_EnableCalibrationOrVerification"), CommonNamespace.StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            else
                ExecuteCommand(tCommand.Main);
        }
    }

    /// <summary>
    /// Runs on the UI thread while the worker is busy: raises both stop flags, so the worker's next
    /// failure returns quietly, and disconnects the hardware at once.
    /// </summary>
    private void toolbarStop_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            _mainWnd.Main.MainManager.CommunicationChannel.Stop = true;
            this._stop = true;
            this._mainWnd.Main.MainManager.DisconnectHardware();
        }
        catch (Exception exc)
        {

        }
    }

    /// <summary>
    /// Stores the job and signals the worker under _cmdlock. A job posted while a run is still
    /// finishing is lost: the run's cleanup clears the signal, or the loop top overwrites _cmd with
    /// Idle.
    /// </summary>
    internal void ExecuteCommand(tCommand cmd)
    {
        lock (_cmdlock)
        {
            _cmd = cmd;
            BusyEvent.Set();
        }
    }

    /// <summary>
    /// dir true zooms in by 20 %, false zooms out by 20 %. The bounds are tested before scaling, so
    /// the factor can pass them once: 9.0 grows to 10.8 and then stays, 0.11 shrinks to 0.088 and
    /// then stays.
    /// </summary>
    internal void ChangeViewSize(bool dir)
    {
      if (_documentViewer != null)
      {
        double zoomfactorChange = 0.2;
        if (dir == true)
        {
          if (_zoomfactor < 10)
            _zoomfactor *= (1 + zoomfactorChange);
        }
        else
        {
          if (_zoomfactor > 0.1)
            _zoomfactor *= (1 - zoomfactorChange);
        }
        Zoom(_zoomfactor);
      }
    }

    #region Printing
    /// <summary>
    /// Passes the factor straight to the viewer.
    /// </summary>
    internal void Zoom(double factor)
    {
      _documentViewer.ChangeSize(factor);
    }

    /// <summary>
    /// Builds one fixed page per item in _verificationDataArray, or a single blank report when it
    /// is empty. Each report is stretched by a ScaleTransform with separate x and y factors so it
    /// fills the page exactly: a 702x990 report on a 1404x1980 page gets 2.0 both ways, while a
    /// 700x990 one gets about 2.006 and 2.0.
    /// </summary>
    private System.Windows.Documents.FixedDocument CreateFixedDocument(double width, double height)
    {
      int i;
      FixedDocument fixedDocument = new FixedDocument();
      // A NaN width or height leaves the paginator's page size as it was.
      if (!double.IsNaN(width) && !double.IsNaN(height))
      {
        fixedDocument.DocumentPaginator.PageSize = new Size(width, height);
      }
      //
      List<HARTVerificationData> lv;
      if (_verificationDataArray.Count == 0)
      {
        lv = new List<HARTVerificationData>();
        lv.Add(null);
      }
      else
        lv = _verificationDataArray;
      //
      for (i = 0; i < lv.Count; i++)
      {
        FixedPage fixedPage = new FixedPage();
        fixedPage.Width = width;
        fixedPage.Height = height;

        Grid grid = new Grid();
        grid.Width = width;
        grid.Height = height;
        grid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

        WindowReportData3 w = new WindowReportData3();
        w.Data = lv[i];
        w.ForceUpdate();
        w.DetachContent();
        w.ReportContent.VerticalAlignment = System.Windows.VerticalAlignment.Center;
        w.ReportContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        w.ReportContent.Margin = new Thickness(0.0);
        // Measured with unlimited space so DesiredSize is the report's natural size; arranging at
        // that size sets the ActualWidth and ActualHeight used for the scale factors.
        w.ReportContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        w.ReportContent.Arrange(new Rect(0, 0, w.ReportContent.DesiredSize.Width, w.ReportContent.DesiredSize.Height));

        double originalWidth = w.ReportContent.ActualWidth;
        double originalHeight = w.ReportContent.ActualHeight;
        w.ReportContent.LayoutTransform = new ScaleTransform(width / originalWidth, height / originalHeight);

        grid.Children.Add(w.ReportContent);

        fixedPage.Children.Add(grid);
        PageContent pageContent = new PageContent();
        ((IAddChild)pageContent).AddChild(fixedPage);
        fixedDocument.Pages.Add(pageContent);
        w.Close();
        w = null;
      }

      return fixedDocument;
    }
    /// <summary>
    /// Lets the user pick pages between 1 and the viewer's document count, printing the whole range
    /// without a user selection. The document is rebuilt at the printer's printable area and
    /// wrapped in PageRangeDocumentPaginator so only the chosen pages print.
    /// </summary>
    internal void OnPrint()
    {
      PrintDialog printDlg = new PrintDialog();
      printDlg.UserPageRangeEnabled = true;
      printDlg.MinPage = 1;
      printDlg.MaxPage = (uint)_documentViewer.GetDocumentCnt();
      Nullable<bool> result = printDlg.ShowDialog();
      if ((result != null) && ((bool)result))
      {
        PageRange pageRange;
        if (printDlg.PageRangeSelection == PageRangeSelection.UserPages)
        {
          pageRange = printDlg.PageRange;
        }
        else
        {
          pageRange = new PageRange((int)printDlg.MinPage, (int)printDlg.MaxPage);
        }

        FixedDocument fixedDocument = CreateFixedDocument(printDlg.PrintableAreaWidth, printDlg.PrintableAreaHeight);

        DocumentPaginator dp2 = new CommonNamespace.PageRangeDocumentPaginator(fixedDocument.DocumentPaginator, pageRange);
        printDlg.PrintDocument(dp2, "Document");

      }
    }
    /// <summary>
    /// Builds the document at the fixed 1404x1980 size and opens the preview, which receives
    /// OnPrint as its print action.
    /// </summary>
    internal void OnPreview()
    {
        try
        {
            FixedDocument fixedDocument = CreateFixedDocument(_defaultDocumentPageWidth, _defaultDocumentPageHeight);
            WindowPrintPreview w = new WindowPrintPreview(fixedDocument, OnPrint);
            w.Owner = _mainWnd;
            bool dialogResult = w.ShowDialog().Value;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
        }
    }
    #endregion

    /// <summary>
    /// Each checkbox handler writes its flag into AppSettings.Common and stores the settings at
    /// once.
    /// </summary>
    private void checkDoCalibration_Click(object sender, RoutedEventArgs e)
    {
        _mainWnd.AppSettings.Common.DoCalibration = this.checkDoCalibration.IsChecked.Value;
        this._mainWnd.StoreAppSettings(_mainWnd.AppSettings);
    }
    private void checkDoVerification_Click(object sender, RoutedEventArgs e)
    {
        _mainWnd.AppSettings.Common.DoVerification = this.checkDoVerification.IsChecked.Value;
        this._mainWnd.StoreAppSettings(_mainWnd.AppSettings);
    }
    private void checkDoManualInput_Click(object sender, RoutedEventArgs e)
    {
        _mainWnd.AppSettings.Common.EnterParamsManually = this.checkDoManualInput.IsChecked.Value;
        this._mainWnd.StoreAppSettings(_mainWnd.AppSettings);
    }
    private void checkDynamicRangeManually_Click(object sender, RoutedEventArgs e)
    {
      _mainWnd.AppSettings.Common.DynamicRangeManually = this.checkDynamicRangeManually.IsChecked.Value;
      this._mainWnd.StoreAppSettings(_mainWnd.AppSettings);
    }

    /// <summary>
    /// Collects serial numbers in WindowSerialList, stores the bar-code choice only when it
    /// changed, looks up the latest verification record for each serial and prints one label per
    /// record found.
    /// </summary>
    internal void OnPrintLabels()
    {
        try
        {
            List<WindowSerialList_Data> serialList = new List<WindowSerialList_Data>();
            WindowSerialList wnd = new WindowSerialList(serialList, _mainWnd.AppSettings.Common.UseBarCode);
            wnd.Owner = _mainWnd;
            if (wnd.ShowDialog().Value)
            {
                if (_mainWnd.AppSettings.Common.UseBarCode != wnd.UseBarCode)
                {
                    _mainWnd.AppSettings.Common.UseBarCode = wnd.UseBarCode;
                    _mainWnd.StoreAppSettings(_mainWnd.AppSettings);
                }
                List<uint> serials = new List<uint>();
                List<string> ids = new List<string>();
                List<string> adapterNames = new List<string>();
                if (GetHARTData(wnd.Serials, serials, ids, adapterNames))
                    this.PrintLabels(serials, ids, adapterNames);
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
        }
    }

    /// <summary>
    /// Finds, for each requested serial, the verification row with the greatest column
    /// StrColNames[0] among rows whose column StrColNames[7] is above 0, then reports serials
    /// without such a row. The serials list passed in is edited in place, found serials being
    /// removed. The three output lists are cleared and refilled in record order, index-aligned.
    /// </summary>
    private bool GetHARTData(List<uint> serials, List<uint> outSerials, List<string> outIDs, List<string> outAdapterNames)
    {
        int i, j;
        string condition = "";
        string subQuery = "";
        string query = "";
        string message = "";
        string id;
        List<DBHart_VerificationTbl_Data> records = new List<DBHart_VerificationTbl_Data>();
        DBHart_Helper dbHelper = new DBHart_Helper(_mainWnd, _mainWnd.MySQLDBSettings);
        for (i = 0; i < serials.Count; i++)
        {
            if (!condition.Equals(""))
                condition += " OR ";
            // Each serial adds an equality test on column StrColNames[3]; for serials 12 and 345
            // the condition reads `c`='12' OR `c`='345', with c that column's name.
            condition += string.Format("`{0}`='{1}'", DBHart_VerificationTbl.StrColNames[3], serials[i]);
        }
        // The subquery groups by column [3], yielding one maximum of column [0] per serial; the
        // outer query then selects the full rows that hold those maxima.
        subQuery = string.Format("SELECT MAX(`{0}`) FROM `{1}`.`{2}` WHERE ( ({3}) AND (`{4}`>0) ) GROUP BY `{5}`",
          DBHart_VerificationTbl.StrColNames[0], DBStrings._brilatodatabase, DBStrings._hartverification, condition, DBHart_VerificationTbl.StrColNames[7], DBHart_VerificationTbl.StrColNames[3]);
        query = string.Format("SELECT * FROM `{0}`.`{1}` WHERE `{2}`=ANY({3});",
          DBStrings._brilatodatabase, DBStrings._hartverification, DBHart_VerificationTbl.StrColNames[0], subQuery);
        if (!dbHelper.HartVerification_GetRecords(query, records))
            return false;
        // No row at all shows a message and returns false, so nothing is printed.
        if (records.Count == 0)
        {
            _mainWnd.MyMessageBox("Ни одной записи не найдено в базе данных!", "Информация", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            return false;
        }
        // Each record removes the first matching entry, so serials left afterwards had no row; a
        // serial listed twice with one record leaves one copy behind.
        for (i = 0; i < records.Count; i++)
        {
            for (j = 0; j < serials.Count; j++)
            {
                if (records[i].serial == serials[j])
                {
                    serials.RemoveAt(j);
                    break;
                }
            }
        }
        if (serials.Count > 0)
        {
            message = "Для следующих приборов в базе данных не найдена информация о поверке токовых выходов:\r\n";
            for (i = 0; i < serials.Count; i++)
            {
                if (i > 0)
                    message += ", ";
                // D6 pads to six digits, e.g. 1234 becomes 001234.
                message += string.Format(" - {0}\r\n", serials[i].ToString("D6"));
            }
            _mainWnd.MyMessageBox(message, "Информация", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        outSerials.Clear();
        outIDs.Clear();
        outAdapterNames.Clear();
        for (i = 0; i < records.Count; i++)
        {
            outSerials.Add(records[i].serial);
            id = "";
            // The unique ID becomes a hex string with two digits per byte, e.g. bytes 0A 1B give
            // "0A1B".
            for (j = 0; j < records[i].uniqueId.Length; j++)
                id += records[i].uniqueId[j].ToString("X2");
            outIDs.Add(id);
            // Adapter type 2 gets one name; 0, 1 and any other value get the other.
            switch (records[i].adaptertype)
            {
                case 2:
                    outAdapterNames.Add("Адаптер РСВ");
                    break;
                default:
                    outAdapterNames.Add("Адаптер РСА");
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Expects the three lists index-aligned with at least as many entries as serials; takes
    /// offsets, zoom and centering from the label print settings and prints one label per serial.
    /// </summary>
    internal void PrintLabels(List<uint> serials, List<string> IDs, List<string> AdapterNames)
    {
        try
        {
            int i;
            PrintLabels printer = new PrintLabels();
            printer.LeftOffset = _mainWnd.AppSettings.PrintLabels.LeftOffset;
            printer.RightOffset = _mainWnd.AppSettings.PrintLabels.RightOffset;
            printer.Zoom = _mainWnd.AppSettings.PrintLabels.Zoom;
            printer.Center = _mainWnd.AppSettings.PrintLabels.Center;
            printer.MainWnd = _mainWnd;
            for (i = 0; i < serials.Count; i++)
                printer.LabelsData.Add(new PrintLabels.PrintLabels_Data(serials[i].ToString("D6"), IDs[i], AdapterNames[i]));
            printer.OnPrint();
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
        }
    }

    /// <summary>
    /// Runs the range dialog on the UI thread, re-invoking itself through the Dispatcher when
    /// called from the worker. Returns false without a dialog when the main window is closed or
    /// this window is not initialized, and on any exception, which is not shown.
    /// </summary>
    private bool RetrieveArbitraryRange(WindowCategoriesHARTCalibration_Pair d, bool defaultRange)
    {
      try
      {
        _mainWnd.OnShowBusyIndicator();
        if (!this._mainWnd.IsClosed)
        {
          if (this.Dispatcher.CheckAccess() == true)
          {
            return RetrieveArbitraryRangeInt(d, defaultRange);
          }
          else
          {
            if ((this.IsInitialized) && (!this._mainWnd.IsClosed))
              return (bool)this.Dispatcher.Invoke(new RetrieveArbitraryRangeDelegate(RetrieveArbitraryRange), d, defaultRange);
          }
        }
      }
      catch (Exception exc)
      {
      }
      finally
      {
        _mainWnd.OnHideBusyIndicator();
      }
      return false;
    }
    #region Delegates
    private delegate bool RetrieveArbitraryRangeDelegate(WindowCategoriesHARTCalibration_Pair d, bool defaultRange);
    #endregion
    /// <summary>
    /// defaultRange true asks WindowBindingData in Auto mode and returns 0 to its MaxFlow; false
    /// asks WindowDischargeRange for both ends and remembers them as the next starting values.
    /// Cancelling either dialog returns false.
    /// </summary>
    private bool RetrieveArbitraryRangeInt(WindowCategoriesHARTCalibration_Pair d, bool defaultRange)
    {
      try
      {
        if (defaultRange)
        {
          // Seeded with 0 and 0 rather than the remembered binding defaults.
          WindowBindingData window = new WindowBindingData(WindowBindingData.tInputType.Auto, _mainWnd,0,0);
          window.Owner = _mainWnd;
          if (window.ShowDialog() == true)
          {
            d.Value1 = 0;
            d.Value2 = window.MaxFlow;
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          WindowDischargeRange wnd = new WindowDischargeRange(_mainWnd, _minArbitraryRange, _maxArbitraryRange);
          wnd.Owner = _mainWnd;
          if (wnd.ShowDialog() == true)
          {
            d.Value1 = wnd.MinFlow;
            d.Value2 = wnd.MaxFlow;
            _minArbitraryRange = wnd.MinFlow;
            _maxArbitraryRange = wnd.MaxFlow;
          }
          else
          {
            return false;
          }
        }
        return true;
      }
      catch (Exception exc)
      {
        _mainWnd.ShowExceptionMessageBox(exc.Message);
        return false;
      }
    }

    /// <summary>
    /// Job behind the two SetDynamicRange commands: address, unique ID, range from the operator,
    /// then SetDynamicRange and a success message. Each failing step has shown its own message;
    /// exceptions reaching this level are dropped without one.
    /// </summary>
    private void SetDynamicRangeProc(bool defaultRange)
    {
      WindowCategoriesHARTCalibration_Pair pair = new WindowCategoriesHARTCalibration_Pair();
      ILogger logger = _interParameters.MainManager;
      byte[] hartId = new byte[5];
      byte[] uniqueId = new byte[8];
      byte AdapterVersion = 0;
      try
      {
        _mainWnd.OnShowBusyIndicator();
        if (!RetrieveHARTId(ref hartId, ref AdapterVersion))
          return;
        if (!RetrieveUniqueId(hartId, ref uniqueId))
          return;
        if (!RetrieveArbitraryRange(pair, defaultRange))
          return;
        if (!SetDynamicRange(hartId, uniqueId, pair.Value1, pair.Value2))
          return;
        _mainWnd.MyMessageBox(
                      CommonNamespace.StringProvider.GetString("HARTCalibr_SetDynamicRangeSuccessfullyCompleted"),
                      CommonNamespace.StringProvider.GetString("MessageBoxes_Information"),
                      MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
      catch (Exception exc)
      {
      }
      finally
      {
        _mainWnd.OnHideBusyIndicator();
      }
    }

    /// <summary>
    /// Converts a flow into a loop current over the device's own range from command 15, holds the
    /// output there until the operator presses OK, then releases it with 0. The current runs
    /// linearly from 4 at minFlow to 20 at maxFlow and is clamped to 3.5..24.
    /// </summary>
    private void SetImitationDischarge(float discharge)
    {
      float minFlow = 0.0f, maxFlow = 0.0f;
      float current = 0.0f;
      ILogger logger = _interParameters.MainManager;
      float minCurrent, maxCurrent, lowCurrentLimit, highCurrentLimit;
      byte[] hartId = new byte[5];
      byte[] uniqueId = new byte[8];
      byte AdapterVersion = 0;
      try
      {
        _mainWnd.OnShowBusyIndicator();
        if (!RetrieveHARTId(ref hartId, ref AdapterVersion))
          return;
        if (!RetrieveUniqueId(hartId, ref uniqueId))
          return;
        if (!GettingDynamicRange(hartId, uniqueId, ref minFlow, ref maxFlow))
          return;
        minCurrent = 4.0f;
        maxCurrent = 20.0f;
        lowCurrentLimit = 3.5f;
        highCurrentLimit = 24.0f;
        float flowSpan = maxFlow - minFlow;
        float flowOffset = discharge - minFlow;
        // Example: range 0..72 and discharge 18 give 18*16/72+4 = 8; discharge 100 gives about
        // 26.2, clamped to 24; discharge -10 gives about 1.8, clamped to 3.5. With maxFlow equal
        // to minFlow the span is 0: the result is infinite and clamps to a limit, or NaN when
        // discharge also equals minFlow, which passes both comparisons unchanged.
        current = flowOffset * (maxCurrent - minCurrent) / flowSpan + minCurrent;
        if (current < lowCurrentLimit)
          current = lowCurrentLimit;
        else if (current > highCurrentLimit)
          current = highCurrentLimit;
        if (!SetOutputCurrent(hartId, current))
          return;
        _mainWnd.MyMessageBox(
                      CommonNamespace.StringProvider.GetString("HARTCalibr_PressOKToStopDischargeImitation"),
                      CommonNamespace.StringProvider.GetString("MessageBoxes_Information"),
                      MessageBoxButton.OK, MessageBoxImage.Asterisk);
        // Reached only after the first current was acknowledged and the message closed.
        current = 0.0f;
        if (!SetOutputCurrent(hartId, current))
          return;
      }
      catch (Exception exc)
      {
        _mainWnd.ShowExceptionMessageBox(exc.Message);
      }
      finally
      {
        _mainWnd.OnHideBusyIndicator();
      }
    }

    /// <summary>
    /// Sends one command 40 with current2set, 0 releasing the output, under the same three-attempt
    /// rules as SettingDynamicRange; failures show a message and return false.
    /// </summary>
    private bool SetOutputCurrent(byte[] hartId, float current2set)
    {
        try
        {
            ILogger logger = _interParameters.MainManager;
            int nBytesRead = 0;
            int j, requestAttempts = 3;
            byte[] inputBuffer = new byte[0x400];
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.size_error;
            float current = 0.0f;
            byte partnum = CONST_OUT_CURRENT;
            byte[] cmd = CalibrationCommand(partnum, current2set, hartId);
            terr = ILoggerDescription.TypeError.no_error;
            for (j = 0; j < requestAttempts; j++)
            {
                if ((terr = _commPort.WriteData(cmd, 0, cmd.Length)) != ILoggerDescription.TypeError.no_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                logger.OnDataExchange(
                            string.Format("{0} {1} : {2}", _commPort.ComName, _commPort.ComBaudRate, " Out-> "),
                            cmd,
                            0,
                            cmd.Length,
                            true);

                nBytesRead = 0;
                terr = ReadAnyData(_commPort, inputBuffer, ref nBytesRead);
                if (terr != ILoggerDescription.TypeError.no_error && terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (!_stop)
                        throw new Exception(_commPort.GetStrLastError());
                    else
                        return false;
                }
                if (terr != ILoggerDescription.TypeError.timeout_error)
                {
                    if (AnalizeCalibrationCommand(inputBuffer, nBytesRead, cmd, hartId, partnum, ref current))
                        break;
                    if (j == requestAttempts - 1)
                    {
                        if (!_stop)
                            throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_CalibrationCmdFault"));
                        else
                            return false;
                    }
                }
            }
            if (terr != ILoggerDescription.TypeError.no_error)
            {
                if (!_stop)
                    throw new Exception(CommonNamespace.StringProvider.GetString("HARTCalibr_Timeout"));
                else
                    return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }

    /// <summary>
    /// Reads over the BrilatoDevice register link the version block, then the serial number, Du and
    /// maximum flow, each as a read followed by the matching getter. Newer generations read
    /// MaxFlowFloat and older ones MaxFlowInt. A failed read shows a message and returns false with
    /// the ref outputs only partly filled.
    /// </summary>
    private bool ReadSerialAndDuAndMaxFlow(byte[] hartId, byte[] uniqueId, ref uint serial, ref ushort devtype, ref float du, ref float maxFlow)
    {
        try
        {
            UInt16 version;
            ILogger logger;
            BrilatoDevice_ParamsDescr.Param param = null;
            BrilatoDevice brilato = _mainWnd.Main.MainManager.BrilatoDevice;
            ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.no_error;
            BrilatoDevice.BrilatoDevice_WriteDataParams Params4Write = new BrilatoDevice.BrilatoDevice_WriteDataParams();
            string s = string.Format("{0}", CommonNamespace.StringProvider.GetString("HARTCalibr_ReadDuAndMaxFlow"));
            logger = _interParameters.MainManager;
            _mainWnd.OnShowBusyIndicator();
            _mainWnd.SetStatusInfo_Status(s);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, s);
            _writeSuccess = false;

            Params4Write.Sender = this;
            _mainWnd.Main.MainManager.CommunicationProtocol.HartID = hartId;
            brilato.ResetStateMachine();
            //get device type and version
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterVersion"));
            if ((terr = this.ReadDataDiapason(
                                          0,
                                          3,
                                          Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
            {
                if (terr != ILoggerDescription.TypeError.timeout_error)
                    _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            devtype = brilato.GetDeviceType();
            version = brilato.GetSoftwareVersion();
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}-{2}", CommonNamespace.StringProvider.GetString("HARTCalibr_FlowmeterVersionRead"), devtype.ToString("X4"), brilato.Format_Version(version)));

            param = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.SerialNumber);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterSerial"));
            // The register count is the parameter length halved, e.g. a length of 4 reads 2
            // registers.
            if ((terr = ReadDataDiapason(
                                      param.Addr,
                                      (uint)(param.Length / 2),
                                      Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
            {
                if (terr != ILoggerDescription.TypeError.timeout_error)
                    _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            serial = brilato.GetSerial();
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterSerialRead"), serial.ToString("D6")));

            param = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.DU);
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterDU"));
            if ((terr = ReadDataDiapason(
                                      param.Addr,
                                      (uint)(param.Length / 2),
                                      Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
            {
                if (terr != ILoggerDescription.TypeError.timeout_error)
                    _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            du = brilato.GetDU();
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterDURead"), CommonNamespace.FloatFormatter.Set(du, "F0")));

            //current maxflow
            if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
            {
                param = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowFloat);
            }
            else
            {
                param = _mainWnd.Main.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.MaxFlowInt);
            }
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_ReadFlowmeterMaxFlow"));
            if ((terr = ReadDataDiapason(
                                      param.Addr,
                                      (uint)(param.Length / 2),
                                      Communications.CommunicationParams.tProtocol.hart_peer_to_peer)) != ILoggerDescription.TypeError.no_error)
            {
                if (terr != ILoggerDescription.TypeError.timeout_error)
                    _mainWnd.MyMessageBox(brilato.GetStrLastError(), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    _mainWnd.MyMessageBox(CommonNamespace.StringProvider.GetString("Operation_Timeout"), CommonNamespace.StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            if (BrilatoDevice_Version.GetGeneration(devtype, version) > 0)
            {
                maxFlow = brilato.GetMaxFlowFloat();
            }
            else
            {
                maxFlow = brilato.GetMaxFlowInt();
            }
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, string.Format("{0} {1}", CommonNamespace.StringProvider.GetString("HARTCalibr_FlowmeterMaxFlowRead"), CommonNamespace.FloatFormatter.Set(maxFlow, "F1")));
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
        finally
        {
            _mainWnd.OnHideBusyIndicator();
        }
    }

    /// <summary>
    /// Register reads for this window go through here: on the first hart_peer_to_peer read of a run
    /// the Modbus-over-HART function is identified first, and its error is returned instead of a
    /// read. Other protocols read directly.
    /// </summary>
    internal ILoggerDescription.TypeError ReadDataDiapason(ushort addr, uint regcnt, Communications.CommunicationParams.tProtocol protoType)
    {
        BrilatoDevice brilato = _mainWnd.Main.MainManager.BrilatoDevice;
        ILoggerDescription.TypeError terr = ILoggerDescription.TypeError.no_error;
        if (protoType == Communications.CommunicationParams.tProtocol.hart_peer_to_peer && !_modbusOverHARTFuncRecognized)
        {
            if ((terr = brilato.IdentifyModbusOverHARTFunction(protoType)) != ILoggerDescription.TypeError.no_error)
                return terr;
            _modbusOverHARTFuncRecognized = true;
        }
        terr = brilato.ReadDataDiapason(addr, regcnt, protoType);
        return terr;
    }

    /// <summary>
    /// Finds where a frame starts in the received bytes: the first run of three 0xFF, then the
    /// first byte after it that is not 0xFF. Leading junk is skipped, e.g. 00 FF FF FF FF 86 gives
    /// 5 and FF FF FF 06 gives 3. Returns -1 after logging when no three-byte run exists or only
    /// 0xFF follows it; the second case adds #2 to the log text.
    /// </summary>
    private int FindPreamble(byte[] inputBuffer, int nBytesRead)
    {
        int i;
        int preambleStart = -1;
        int frameStart = -1;
        ILogger logger = _interParameters.MainManager;
        byte[] preamble = new byte[] { 0xFF, 0xFF, 0xFF };
        try
        {
            for (i = 0; i < nBytesRead; i++)
            {
                // Stops once fewer than three bytes remain, so CompareArrays never reads past
                // nBytesRead.
                if (nBytesRead - i < preamble.Length)
                    break;
                if (CommonNamespace.Common.CompareArrays(inputBuffer, i, preamble, 0, preamble.Length))
                {
                    preambleStart = i;
                    break;
                }
            }
        }
        catch (Exception exc)
        {
        }
        if (preambleStart == -1)
        {
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_PreambleNotFound"));
            return -1;
        }
        try
        {
            for (i = preambleStart + preamble.Length; i < nBytesRead; i++)
            {
                if (inputBuffer[i] != 0xFF)
                {
                    frameStart = i;
                    break;
                }
            }
        }
        catch (Exception exc)
        {
        }
        if (frameStart == -1)
        {
            logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_PreambleNotFound") + "#2");
            return -1;
        }
        return frameStart;
    }

    /// <summary>
    /// Locates the frame and treats the last received byte as its checksum: the XOR of every byte
    /// from the frame start up to it must match. On a mismatch the last byte is dropped and the
    /// test repeated, trimming trailing junk, until it matches or too few bytes are left.
    /// nBytesRead is shortened for the caller too, and the mismatch is logged only once. A 14-byte
    /// frame followed by 2 stray bytes fails twice and passes on the third test.
    /// </summary>
    private bool ControlHARTCrc(byte[] hartId, byte[] inputBuffer, ref int ind, ref int nBytesRead)
    {
        int i;
        int j = 0;
        byte val;
        ILogger logger = _interParameters.MainManager;
        try
        {
            if ((ind = FindPreamble(inputBuffer, nBytesRead)) == -1)
                return false;
            while (true)
            {
                // Gives up when five bytes or fewer remain from the frame start, e.g. with ind 5
                // once nBytesRead is 10.
                if (nBytesRead - ind <= 5)
                    break;
                val = 0;
                for (i = 0; i < nBytesRead - ind - 1; i++)
                    val ^= inputBuffer[ind + i];
                if (val != inputBuffer[nBytesRead - 1])
                {
                    if (j == 0)
                        logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_CRCErrorTryAgain"));
                    nBytesRead--;
                }
                else
                    return true;
                j++;
            }
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }

        return false;
    }

    /// <summary>
    /// Long-frame reply check used for every command after command 0: checksum through
    /// ControlHARTCrc, then the delimiter must be HART_SLAVE and the 5 address bytes after it must
    /// equal hartId. ind is left at the delimiter, so the command is at ind+6, the byte count at
    /// ind+7, status at ind+8 and ind+9 and data from ind+10.
    /// </summary>
    private bool ControlHARTOrdinaryFrame(byte[] hartId, byte[] inputBuffer, ref int ind, ref int nBytesRead)
    {
        ILogger logger = _interParameters.MainManager;
        try
        {
            if (!ControlHARTCrc(hartId, inputBuffer, ref ind, ref nBytesRead))
                return false;
            if (inputBuffer[ind + 0] != Communications.CommunicationParams.HART_SLAVE)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte0Mismatch"));
                return false;
            }
            if (!Communications.CommunicationProtocol.CompareLongHARTAddr(hartId, 0, inputBuffer, ind + 1, hartId.Length))
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte0Mismatch"));
                return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }
    /// <summary>
    /// Single-pass form of the same check: one checksum test with no trailing-byte trimming, and
    /// ind is a value parameter, so the frame start it finds stays local.
    /// </summary>
    private bool ControlHARTOrdinaryFrame0(byte[] hartId, byte[] inputBuffer, int ind, ref int nBytesRead)
    {
        int i;
        byte val;
        ILogger logger = _interParameters.MainManager;
        try
        {
            if ((ind = FindPreamble(inputBuffer, nBytesRead)) == -1)
                return false;
            val = 0;
            for (i = 0; i < nBytesRead - ind - 1; i++)
                val ^= inputBuffer[ind + i];
            if (val != inputBuffer[nBytesRead - 1])
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_CRCError"));
                return false;
            }
            if (inputBuffer[ind + 0] != Communications.CommunicationParams.HART_SLAVE)
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte0Mismatch"));
                return false;
            }
            if (!Communications.CommunicationProtocol.CompareLongHARTAddr(hartId, 0, inputBuffer, ind + 1, hartId.Length))
            {
                logger.OnInformation(ILoggerDescription.ExceptionSource.CommunicationChannel, CommonNamespace.StringProvider.GetString("HARTCalibr_Byte0Mismatch"));
                return false;
            }
            return true;
        }
        catch (Exception exc)
        {
            _mainWnd.ShowExceptionMessageBox(exc.Message);
            return false;
        }
    }
  }
}

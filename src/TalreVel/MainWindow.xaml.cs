/*
 * Builds the window from three settings files, creates Main and the two category windows, and
 * gives both windows one shared InterParameters that carries Main's manager. Menu items either
 * forward to the HART calibration window as commands or toggle and act on Main. On closing, the
 * category windows and Main are shut down first, and then the window geometry is saved. The busy
 * indicator counter and every dialog are handled only inside Dispatcher.Invoke, so that state is
 * touched on the UI thread alone.
 */
using System;
using System.ComponentModel;
using System.Windows;
using CommonNamespace;
using Communications;
using TalreVel.DB;
using TalreVel.Source;

namespace TalreVel
{
    /// <summary>
    /// The main window: hosts the category windows, starts their jobs from the menu and serves them
    /// message boxes, dialogs, the status bar and the busy indicator. Its services may be called from
    /// worker threads; they run on the UI thread and return when done, except the status text,
    /// which is posted to the UI thread without waiting.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Enumerations with one member each, declared here for use by other code of the program.
        /// </summary>
        public enum tBrilatoDeviceType { TYPE_PIP90 = 5903 }
        public enum tStandType { StandModeSingle = 0 }

        /// <summary>
        /// Ends in a backslash, so a file name can be appended directly.
        /// </summary>
        private string _settingsFolder = App.StartupPath + "\\Settings\\Exe\\";
        private MainWndSettings _mainWndSettings;
        private AppSettings _appSettings;
        private DBTunesSimple _mySQLDBSettings;
        private CommunicationParams _communicationSettings = new CommunicationParams();
        private Main _main;
        private WindowCategoriesHARTCalibration _windowHARTCalibration;
        private WindowTestReportView _windowTestReportView;
        private InterParameters _interParameters = new InterParameters();
        private WindowBusyIndicator _busyIndicator;
        /// <summary>
        /// The number of OnShowBusyIndicator calls not yet matched by OnHideBusyIndicator; it is
        /// read and changed only on the UI thread.
        /// </summary>
        private int _busyCount = 0;
        /// <summary>
        /// Set at the very start of Closing, before the category windows and Main shut down, so
        /// code checking IsClosed already sees true during that shutdown.
        /// </summary>
        private bool _isClosed = false;
        /// <summary>
        /// Makes sure OnShowUpHandler runs at most once, whenever ContentRendered is raised.
        /// </summary>
        private bool _shown = false;

        public AppSettings AppSettings
        {
            get { return _appSettings; }
        }

        internal DBTunesSimple MySQLDBSettings
        {
            get { return _mySQLDBSettings; }
        }

        public CommunicationParams ChosenCommunicationSettings
        {
            get { return _communicationSettings; }
        }

        internal Main Main
        {
            get { return _main; }
        }

        public bool IsClosed
        {
            get { return _isClosed; }
        }

        public MainWindow()
        {
            // A missing or unreadable file falls back to defaults. Unlike the other two settings,
            // these are written only when the window closes.
            if ((_mainWndSettings = MainWndSettings.Load(_settingsFolder + "MainWndSettings.txt")) == null)
                _mainWndSettings = new MainWndSettings();
            if ((_appSettings = AppSettings.Load(_settingsFolder + "AppSettings.txt")) == null)
            {
                _appSettings = new AppSettings();
                // Defaults are written out at once, so the next start finds a file.
                StoreAppSettings(_appSettings);
            }
            if ((_mySQLDBSettings = DBTunesSimple.Load(_settingsFolder + "MySQLDBSettings.txt")) == null)
            {
                _mySQLDBSettings = new DBTunesSimple();
                _mySQLDBSettings.Save(_settingsFolder + "MySQLDBSettings.txt");
            }
            // Comes before InitializeComponent and SetTexts, so the window is built and labelled
            // after the culture is set.
            App.SetCulture(_mainWndSettings.Culture);

            InitializeComponent();
            SetTexts();
            Width = _mainWndSettings.Width;
            Height = _mainWndSettings.Height;
            WindowState = _mainWndSettings.WindowState;

            // Main has to exist first, because InterParameters takes its MainManager before either
            // category window receives InterParameters.
            _main = new Main(this, _appSettings, true);
            _interParameters.MainManager = _main.MainManager;

            _windowHARTCalibration = new WindowCategoriesHARTCalibration(this);
            _windowHARTCalibration.InterParameters = _interParameters;
            tabHARTCalibration.Content = _windowHARTCalibration.CategoriesContent;
            _windowTestReportView = new WindowTestReportView(this);
            _windowTestReportView.InterParameters = _interParameters;
            tabTestReports.Content = _windowTestReportView.CategoriesContent;

            // Connected last, once the HART window exists to receive writing-completed notices.
            _main.MainManager.WritingCompleted += _windowHARTCalibration.OnWritingCompletedNotifier;
        }

        private void SetTexts()
        {
            Title = StringProvider.GetString(StringProvider.AppName);
            menuFile.Header = StringProvider.GetString(StringProvider.MenuItemFile);
            menuFilePrint.Header = StringProvider.GetString(StringProvider.MenuItemFile_Print);
            menuFilePreview.Header = StringProvider.GetString(StringProvider.MenuItemFile_Preview);
            menuFileExit.Header = StringProvider.GetString(StringProvider.MenuItemFile_Exit);
            menuView.Header = StringProvider.GetString(StringProvider.MenuItemView);
            menuViewEnlarge.Header = StringProvider.GetString(StringProvider.MenuItemView_Enlarge);
            menuViewReduce.Header = StringProvider.GetString(StringProvider.MenuItemView_Reduce);
            menuActions.Header = StringProvider.GetString(StringProvider.MenuItemActions);
            menuActionsSetDynamicRangeDefault.Header = StringProvider.GetString(StringProvider.MenuItemActions_SetDynamicRangeDefault);
            menuActionsSetDynamicRangeArbitrary.Header = StringProvider.GetString(StringProvider.MenuItemActions_SetDynamicRangeArbitrary);
            menuActionsDischargeImitation.Header = StringProvider.GetString(StringProvider.HARTCalibr_DischargeImitation);
            menuActionsPrintLabels.Header = StringProvider.GetString(StringProvider.HARTCalibr_PrintLabel);
            menuActionsConnect.Header = StringProvider.GetString(StringProvider.MenuItemActions_Connect);
            menuActionsResetAccessLevel.Header = StringProvider.GetString(StringProvider.MenuItemActions_ResetAccessLevel);
            menuActionsNewUserPassword.Header = StringProvider.GetString(StringProvider.MenuItemActions_NewUserPassword);
            menuSettings.Header = StringProvider.GetString(StringProvider.MenuItemSettings);
            menuSettingsParameters.Header = StringProvider.GetString(StringProvider.MenuItemSettings_Parameters);
            tabHARTCalibration.Header = StringProvider.GetString(StringProvider.Windows_Categories_HARTCalibration);
            tabTestReports.Header = StringProvider.GetString(StringProvider.Windows_Categories_ServiceCfgTests);
        }

        /// <summary>
        /// Runs the HART window's start-up step after the first rendering, when the window is
        /// already visible.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!_shown)
            {
                _shown = true;
                _windowHARTCalibration.OnShowUpHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the flag, tells the HART window the application is quitting, closes both category
        /// windows, and only then shuts Main down.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _isClosed = true;
            _windowHARTCalibration.OnQuitApplication(this, EventArgs.Empty);
            _windowHARTCalibration.Close();
            _windowTestReportView.Close();
            _main.UnInitialize();
            // Size is saved only in the normal state, so a window closed maximized keeps its last
            // normal size for the next start.
            if (WindowState == WindowState.Normal)
            {
                _mainWndSettings.Width = Width;
                _mainWndSettings.Height = Height;
            }
            // A minimized window is stored as normal, so the next start does not open minimized.
            _mainWndSettings.WindowState = WindowState == WindowState.Minimized ? WindowState.Normal : WindowState;
            _mainWndSettings.Save(_settingsFolder + "MainWndSettings.txt");
        }

        /// <summary>
        /// The result of Save is not checked.
        /// </summary>
        public void StoreAppSettings(AppSettings settings)
        {
            settings.Save(_settingsFolder + "AppSettings.txt");
        }

        #region Services for the category windows
        public MessageBoxResult MyMessageBox(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
        {
            // Blocks the calling thread until the user closes the box; owned by the main window,
            // so it stays above it.
            return Dispatcher.Invoke(() => MessageBox.Show(this, text, caption, buttons, icon));
        }

        public void ShowExceptionMessageBox(string message)
        {
            MyMessageBox(message, StringProvider.GetString("MessageBoxes_Exception"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public void SetStatusInfo_Status(string status)
        {
            // Does not wait for the UI thread; posts run in order, so the last status posted is
            // the one that remains shown.
            Dispatcher.BeginInvoke(new Action(() => textStatus.Text = status));
        }

        /// <summary>
        /// Calls nest: the indicator shows on the first call and closes when every call has been
        /// matched by OnHideBusyIndicator.
        /// </summary>
        public void OnShowBusyIndicator()
        {
            Dispatcher.Invoke(() =>
            {
                // The post-increment tests the old count, so only the step from 0 to 1 creates and
                // shows the window.
                if (_busyCount++ == 0)
                {
                    _busyIndicator = new WindowBusyIndicator();
                    _busyIndicator.Owner = this;
                    _busyIndicator.WindowStyle = WindowStyle.None;
                    _busyIndicator.SizeToContent = SizeToContent.WidthAndHeight;
                    _busyIndicator.ShowInTaskbar = false;
                    _busyIndicator.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _busyIndicator.Show();
                }
            });
        }

        public void OnHideBusyIndicator()
        {
            Dispatcher.Invoke(() =>
            {
                // The check for a count above zero makes an unmatched hide do nothing, instead of
                // driving the count negative.
                if (_busyCount > 0 && --_busyCount == 0)
                {
                    _busyIndicator.Close();
                    _busyIndicator = null;
                }
            });
        }

        /// <summary>
        /// Asks the measured values for a point whose current is set to current mA: voltage and
        /// resistance for the voltage method, the current for the current method. False on cancel.
        /// </summary>
        internal bool RequestUserInputMeasurment(double current, DoubleByReference val1, DoubleByReference val2, string title)
        {
            return Dispatcher.Invoke(() =>
            {
                // The method is read from the settings at each call, so a settings change applies
                // to the next point asked.
                bool voltage = _appSettings.Common.Method == AppSettings_Common.tMethod.voltage_method;
                WindowUserInput wnd = new WindowUserInput(
                    string.Format("{0} ({1} mA)", title != "" ? title : StringProvider.GetString("HARTCalibr_ActualVoltageInquire"), FloatFormatter.SetD(current, "F1")),
                    StringProvider.GetString(voltage ? StringProvider.Settings_Measurment_Resutls_Voltage : StringProvider.Settings_Measurment_Resutls_Current),
                    voltage ? StringProvider.GetString("AppSettings_EtalonResistor") : null,
                    _appSettings.Common.EtalonResistor, false);
                wnd.Owner = this;
                if (wnd.ShowDialog() != true)
                    return false;
                // val1 and val2 are written only on OK; a cancel leaves them holding what the
                // caller put in.
                val1.Value = wnd.Value1;
                val2.Value = wnd.Value2;
                return true;
            });
        }

        /// <summary>
        /// The entered text, or null on cancel.
        /// </summary>
        public object RequestUserPassword(string prompt, string title, string defaultValue)
        {
            return Dispatcher.Invoke(() =>
            {
                WindowUserInput wnd = new WindowUserInput(title, prompt, null, 0, true);
                wnd.Owner = this;
                wnd.password1.Password = defaultValue;
                // The cast to object gives both branches of the conditional one type, so null can
                // be returned.
                return wnd.ShowDialog() == true ? (object)wnd.Password : null;
            });
        }
        #endregion

        #region Menu
        private void menuFilePrint_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.OnPrint();
        }

        private void menuFilePreview_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.OnPreview();
        }

        private void menuFileExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void menuViewEnlarge_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.ChangeViewSize(true);
        }

        private void menuViewReduce_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.ChangeViewSize(false);
        }

        private void menuActions_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // The check mark is refreshed each time the menu opens, from Main's current state.
            menuActionsConnect.IsChecked = _main.OpenConnection;
        }

        private void menuActionsSetDynamicRangeDefault_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.ExecuteCommand(WindowCategoriesHARTCalibration.tCommand.SetDynamicRangeDefault);
        }

        private void menuActionsSetDynamicRangeArbitrary_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.ExecuteCommand(WindowCategoriesHARTCalibration.tCommand.SetDynamicRangeArbitrary);
        }

        private void menuActionsDischargeImitation_Click(object sender, RoutedEventArgs e)
        {
            WindowUserInput wnd = new WindowUserInput(StringProvider.GetString(StringProvider.HARTCalibr_DischargeImitation),
                StringProvider.GetString(StringProvider.HARTCalibr_EnterDischarge4Imitation), null, 0, false);
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                // Set before ExecuteCommand, which reads the value for the imitation command.
                _windowHARTCalibration.ImitationDischarge = (float)wnd.Value1;
                _windowHARTCalibration.ExecuteCommand(WindowCategoriesHARTCalibration.tCommand.SetImitationDischarge);
            }
        }

        private void menuActionsPrintLabels_Click(object sender, RoutedEventArgs e)
        {
            _windowHARTCalibration.OnPrintLabels();
        }

        private void menuActionsConnect_Click(object sender, RoutedEventArgs e)
        {
            // Toggles Main's connection state; the check mark follows it the next time the menu
            // opens.
            _main.OpenConnection = !_main.OpenConnection;
        }

        private void menuActionsResetAccessLevel_Click(object sender, RoutedEventArgs e)
        {
            _main.ResetAccessLevel();
        }

        private void menuActionsNewUserPassword_Click(object sender, RoutedEventArgs e)
        {
            _main.NewUserPassword();
        }

        private void menuSettingsParameters_Click(object sender, RoutedEventArgs e)
        {
            // Changes are applied only on OK, through CopyFrom into the existing object. Main and
            // the other holders of that reference therefore see the new values, which are then
            // saved and announced to the HART window.
            WindowSettings wnd = new WindowSettings(_appSettings, false);
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                _appSettings.CopyFrom(wnd.AppSettings);
                StoreAppSettings(_appSettings);
                _windowHARTCalibration.OnAppSettingsChangedHandler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}

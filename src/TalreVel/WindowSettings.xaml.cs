/*
 * Settings dialog that edits a separate AppSettings instance, filled by CopyFrom from the one
 * passed in. The caller reads the edited values through the AppSettings property. The constructor
 * builds the combo lists (COM1 to COM64, HART addresses 0 to 15, two measurement methods and two
 * stand types). SetControls then selects items and fills fields from the working copy. OK runs
 * GetValues, which checks the selections and writes the controls back into the copy, closing the
 * dialog with a true result only on success. The etalon resistor field is enabled only while the
 * voltage method is selected, and UpdateEtalonResistor keeps it in step at load and on each method
 * change.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using CommonNamespace;

namespace TalreVel
	{
	/// <summary>
	/// Логика взаимодействия для WindowSettings.xaml
	/// </summary>
	public partial class WindowSettings : Window
		{
		/// <summary>
		/// Number of fixed entries in the port combo, COM1 through COM64, listed whether or not
		/// each port exists.
		/// </summary>
		private const int MAX_COMM_PORTS_CNT = 64;

		/// <summary>
		/// Instance passed by the caller, used only as the CopyFrom source. Edits go to
		/// _appSettings, which the AppSettings property exposes.
		/// </summary>
		private AppSettings _appSettingsSaved = null;
		private AppSettings _appSettings = null;

		public bool _manualInputDisable = false;

		public AppSettings AppSettings
			{
			get { return _appSettings; }
			}

		public WindowSettings(AppSettings appSettings, bool manualInputDisable)
			{
			_appSettingsSaved = appSettings;
			_appSettings = new AppSettings();
			// The combo lists must be built before SetValues, since SetControls selects items by
			// matching against them.
			_appSettings.CopyFrom(_appSettingsSaved);

            _manualInputDisable = manualInputDisable;

			InitializeComponent();

			InitControls();
			SetValues();

			// Hidden after SetControls, so the panel and the print-labels tab stay out of view
			// even though their controls are still filled and read back.
			checkBoxesPanel.Visibility = Visibility.Collapsed;
			tabItem_PrintLabels.Visibility = Visibility.Collapsed;
			}

		#region MessageBoxes

		private void ShowExceptionMessageBox(string msg)
			{
			MessageBox.Show(msg, StringProvider.GetString("MessageBoxes_Exception"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}

		private void ShowInformationMessageBox(string msg)
			{
			MessageBox.Show(msg, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}

		private string FormatNotChosenMessage(string parameter)
			{
			return string.Format("{0} (\"{1}\")", StringProvider.GetString("AppSettings_ParameterNotChosen"), parameter);
			}

		#endregion //MessageBoxes

		#region Init

		private void InitControls()
			{
			try
				{
				string[] portNames = null;
				try
					{ portNames = SerialPort.GetPortNames(); }
				catch (Exception) { }
				string portName = "";
				bool portOpened = false;

				#region ports
				//порты com-порта
				comboBoxCommPort.Items.Clear();
				// Each port returned by GetPortNames gets "*" as the second argument. If only COM3
				// exists, COM3 gets "*" and the other 63 entries get null. A port named above
				// COM64 is not listed.
				for (int i = 0; i < MAX_COMM_PORTS_CNT; i++)
                    {
					portName = string.Format("COM{0}", i + 1);
					portOpened = false;
					//попробуем найти его в списке доступных для работы
					if (portNames != null) for (int n = 0; n < portNames.Length; n++)
						{
						if (portNames[n].Equals(portName)) {portOpened = true; break;}
						}
					//добавим в список комбо
					comboBoxCommPort.Items.Add(new AppSettings_ComboCommPort(portName, portOpened ? "*" : null));  
					} //for
				} //try
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message);
				}
			//hart адреса
			try
				{
				comboBoxHartAddr.Items.Clear();
				// HART addresses 0 to 15, each wrapped so the combo shows the number and keeps the
				// byte.
				for (int i = 0; i < 16; i++)
					{
					comboBoxHartAddr.Items.Add(new WindowSettings_Combo_Byte((byte)i));
					} //for
				} //try
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message);
				}
			#endregion //ports
			#region comboMeasurmetResults
		    try
		        {
                comboMeasurmetResults.Items.Clear();
                // Item order matters: SetControls falls back to index 0, the voltage method, when
                // the stored method matches no item.
                comboMeasurmetResults.Items.Add(new AppSettings_Common.AppSettings_ComboMethod(AppSettings_Common.tMethod.voltage_method));
                comboMeasurmetResults.Items.Add(new AppSettings_Common.AppSettings_ComboMethod(AppSettings_Common.tMethod.current_method));
		        }
			catch (Exception) { }
            #endregion //comboMeasurmetResults
			#region comboStandType
		    try
		        {
                comboStandType.Items.Clear();
                // Index 0, the RSA stand type, is the fallback when the stored stand type matches
                // no item.
                comboStandType.Items.Add(new AppSettings_Common.AppSettings_StandType(AppSettings_Common.tStandType.RSA_StandType));
                comboStandType.Items.Add(new AppSettings_Common.AppSettings_StandType(AppSettings_Common.tStandType.RSV_StandType));
		        }
			catch (Exception) { }
            #endregion //comboStandType
            }

		//заносит значения из AppSettings в контролы
		private void SetControls()
			{
			try
				{
				//порты
				for (int i = 0; i < comboBoxCommPort.Items.Count; i++)
					{
					// The port is matched by name. If the stored port is not one of COM1 to COM64,
					// nothing is selected, and GetValues later refuses OK with a not-chosen
					// message.
					if (comboBoxCommPort.Items[i] != null && comboBoxCommPort.Items[i].GetType() == typeof(AppSettings_ComboCommPort))
						{
						if (((AppSettings_ComboCommPort)comboBoxCommPort.Items[i]).Name == _appSettings.Common.CommPort) 
							{comboBoxCommPort.SelectedItem = comboBoxCommPort.Items[i]; break;}
						}
					} 
				//чекбоксы панелей выбора проверок
				checkDoCalibration.IsChecked = _appSettings.Common.DoCalibration;
				checkDoVerification.IsChecked = _appSettings.Common.DoVerification;
				checkManualEnter.IsChecked = _appSettings.Common.EnterParamsManually;
				checkDynamicRangeManually.IsChecked = _appSettings.Common.DynamicRangeManually;
				checkHartModemOwen.IsChecked = _appSettings.Common.IsHartModemOwen;
				checkBoxesPanel.Visibility = Visibility.Collapsed;
				//etalon resistor
				textEtalonResistor.Text = FloatFormatter.SetD(_appSettings.Common.EtalonResistor, "F4");
				//printable labels
				textPrintLabelsLeftOffset.Text = FloatFormatter.SetD(_appSettings.PrintLabels.LeftOffset);
				textPrintLabelsRightOffset.Text = FloatFormatter.SetD(_appSettings.PrintLabels.RightOffset);
                textPrintLabelsZoom.Text = FloatFormatter.SetD(_appSettings.PrintLabels.Zoom);
				checkPrintLabelsCenter.IsChecked = _appSettings.PrintLabels.Center;
				//индекс hart адреса
				for (int i = 0; i < comboBoxHartAddr.Items.Count; i++)
					{
					if (comboBoxHartAddr.Items[i] != null && comboBoxHartAddr.Items[i].GetType() == typeof(WindowSettings_Combo_Byte))
						{
						if (((WindowSettings_Combo_Byte)comboBoxHartAddr.Items[i]).Value == _appSettings.Common.HartAddr) { comboBoxHartAddr.SelectedItem = comboBoxHartAddr.Items[i]; break; }
						}
					} 
				// Unlike the port, the HART address, method and stand type fall back to the first
				// item, so these three get a selection even when the stored value matches none.
				if (comboBoxHartAddr.SelectedItem == null) comboBoxHartAddr.SelectedIndex = 0;
                //indices
                for (int i = 0; i < comboMeasurmetResults.Items.Count; i++)
					{
					if (comboMeasurmetResults.Items[i] != null && comboMeasurmetResults.Items[i].GetType() == typeof(AppSettings_Common.AppSettings_ComboMethod))
						{
						if (((AppSettings_Common.AppSettings_ComboMethod)comboMeasurmetResults.Items[i]).Method == _appSettings.Common.Method) { comboMeasurmetResults.SelectedItem = comboMeasurmetResults.Items[i]; break; }
						}
					} 
				if (comboMeasurmetResults.SelectedItem == null) comboMeasurmetResults.SelectedIndex = 0;
				//indices
				for (int i = 0; i < comboStandType.Items.Count; i++)
					{
					if (comboStandType.Items[i] != null && comboStandType.Items[i].GetType() == typeof(AppSettings_Common.AppSettings_StandType))
						{
						if (((AppSettings_Common.AppSettings_StandType)comboStandType.Items[i]).StandType == _appSettings.Common.StandType) { comboStandType.SelectedItem = comboStandType.Items[i]; break; }
						}
					} 
				if (comboStandType.SelectedItem == null) comboStandType.SelectedIndex = 0;
                // Sets the resistor field's enabled state from the method just selected, whether
                // or not the selection-changed handler has already run.
                UpdateEtalonResistor();
                }
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message);
				}
			}

		//заносит значения из переданного класса настроек в контролы
		private void SetValues()
			{
			// Nothing is filled when there is no working copy.
			if (_appSettings == null) return;
			SetControls();
			}

		#endregion //Init

		//заносит значения из контролов в AppSettings
		private bool GetValues()
			{
			// Writes go in order and stop at the first combo with no selection. Fields written
			// before the stop stay changed in the working copy.
			if (_appSettings == null) return false;

			try
				{
				//порт
				if (comboBoxCommPort.SelectedItem != null) _appSettings.Common.CommPort = ((AppSettings_ComboCommPort)comboBoxCommPort.SelectedItem).Name;
				else {ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("AppSettings_Connection_CommPort"))); return false;}
				//чекбоксы панелей выбора проверок
				_appSettings.Common.DoCalibration = (bool)checkDoCalibration.IsChecked;
				_appSettings.Common.DoVerification = (bool)checkDoVerification.IsChecked;
				_appSettings.Common.EnterParamsManually = (bool)checkManualEnter.IsChecked;
				_appSettings.Common.DynamicRangeManually = (bool)checkDynamicRangeManually.IsChecked;
                // Any exception from the FloatFormatter conversions lands in the catch and cancels
                // OK.
                _appSettings.Common.EtalonResistor = FloatFormatter.Get(textEtalonResistor.Text);
				//printable labels
				_appSettings.PrintLabels.LeftOffset = FloatFormatter.GetD(textPrintLabelsLeftOffset.Text);
				_appSettings.PrintLabels.RightOffset = FloatFormatter.GetD(textPrintLabelsRightOffset.Text);
                _appSettings.PrintLabels.Zoom = FloatFormatter.GetD(textPrintLabelsZoom.Text);
				_appSettings.PrintLabels.Center = (bool)checkPrintLabelsCenter.IsChecked;
				//индекс hart адреса
				if (comboBoxHartAddr.SelectedItem != null) _appSettings.Common.HartAddr = ((WindowSettings_Combo_Byte)comboBoxHartAddr.SelectedItem).Value;
				else {ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("HARTAddress"))); return false;}
				//метод перевода сигнала
                if (comboMeasurmetResults.SelectedItem != null) _appSettings.Common.Method = ((AppSettings_Common.AppSettings_ComboMethod)comboMeasurmetResults.SelectedItem).Method;
				else {ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("Settings_Measurment_Resutls"))); return false;}
				//тип стенда
                if (comboStandType.SelectedItem != null) _appSettings.Common.StandType = ((AppSettings_Common.AppSettings_StandType)comboStandType.SelectedItem).StandType;
				else {ShowExceptionMessageBox(FormatNotChosenMessage(String.Format("{0}/{1}", StringProvider.GetString("Settings_Common_StandType_RSA"), StringProvider.GetString("Settings_Common_StandType_RSV")))); return false;}
				//hart модем
				_appSettings.Common.IsHartModemOwen = (bool)checkHartModemOwen.IsChecked;
				}
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message); return false;
				}
			return true;
			}

		//обработчик кнопки "Ok"
		private void buttonOk_Click(object sender, RoutedEventArgs e)
			{
			// The dialog stays open when validation fails, so the user can correct the input.
			if (GetValues()) DialogResult = true;
			}

		private void comboMeasurmetResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            UpdateEtalonResistor();
            }

        /// <summary>
        /// Defaults to enabled. The finally block applies the state even when no method is selected
        /// or the cast throws, which leaves the field editable in those cases.
        /// </summary>
        private void UpdateEtalonResistor()
            {
            bool bResistorEnabled = true;
            try
                {
                //формула R0=V(ADC0)/I(ADC0), поэтому недоступно для ввода при токовом методе измерения
		        if (comboMeasurmetResults.SelectedItem != null) 
                    {
                    AppSettings_Common.tMethod method = ((AppSettings_Common.AppSettings_ComboMethod)comboMeasurmetResults.SelectedItem).Method; 
                    // Only voltage_method enables the field; current_method disables it.
                    bResistorEnabled = ((method == AppSettings_Common.tMethod.voltage_method) ? true : false);
                    }
                }
			catch (Exception) { }
            finally
                {
                textEtalonResistor.IsEnabled = bResistorEnabled;
                }
            }

		/// <summary>
		/// Combo item holding a HART address byte. ToString gives the decimal text shown in the
		/// list, and Value is compared with AppSettings.Common.HartAddr when selecting and read
		/// back on OK.
		/// </summary>
		internal class WindowSettings_Combo_Byte
			{
			private byte _value = 0;
			public byte Value
				{
				get { return _value; }
				set { _value = value; }
				}
			public WindowSettings_Combo_Byte(byte val)
				{
				_value = val;
				}
			public override string ToString()
				{
				return _value.ToString();
				}
			}
		} //class WindowSettings
	} //namespace TalreVel

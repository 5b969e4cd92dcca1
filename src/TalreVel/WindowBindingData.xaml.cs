/*
 * Dialog that collects a device serial number and a Du and maximum-flow pair, offering only pairs
 * present in the BrilatoDevice_TypeSizes table. The constructor fills the Du combo with distinct
 * Du values, and each Du selection rebuilds the max-flow combo with the distinct flows listed for
 * that Du. The input mode sets which panels are visible. Manual shows the serial and type panels,
 * Auto shows only the serial and looks up Du, max flow and device type in the database record for
 * that serial, and Partial shows only the type panel. On OK, GetValues validates the input and
 * stores it in the fields read by the public properties, then sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Ports;
using TalreVel.DB;
using TalreVel.Brilato;
using CommonNamespace;

namespace TalreVel
	{
	/// <summary>
	/// Логика взаимодействия для WindowBindingData.xaml
	/// </summary>
	public partial class WindowBindingData : Window
		{
		/// <summary>
		/// Selects which panels InitControls shows and how GetValues gets the data. Size is not
		/// handled by the InitControls switch, so in that case both panels keep their XAML
		/// visibility, and GetValues treats it like Manual.
		/// </summary>
		public enum tInputType
			{
			Manual = 0,
			Auto,
			Partial,
			Size
			}

		/// <summary>
		/// Stays 0 in Partial mode, because GetValues parses the serial only when the serial panel
		/// is visible.
		/// </summary>
		private uint _serial = 0;
		/// <summary>
		/// Replaced only in Auto mode, from the database record, so Manual and Partial keep this
		/// initial value.
		/// </summary>
		private UInt16 _devtype = 5889;
		private float _du = 0;
		private float _maxFlow = 0;

		/// <summary>
		/// Preselection hints from the caller; a value of 0 or less means nothing is preselected.
		/// </summary>
		private float _defaultDu = 0;
		private float _defaultMaxFlow = 0;

		private MainWindow _mainWnd = null;
		private BrilatoDevice_TypeSizes _types = null;
		private tInputType _inputType = tInputType.Manual;

		/// <summary>
		/// True only while the constructor runs InitControls, so the default max flow is applied
		/// only to the first fill of the flow combo. Later Du changes select the first flow.
		/// </summary>
		private bool _init = true;

		public uint Serial
			{
			get { return _serial; }
			}

		public UInt16 DevType
            {
            get { return _devtype; }
            }

		public float Du
			{
			get { return _du; }
			}

		public float MaxFlow
			{
			get { return _maxFlow; }
			}

		/// <summary>
		/// Combo item wrapping a float, so the list shows a compact number while Val keeps the
		/// exact value that is matched against the type table.
		/// </summary>
		private class WindowBindingData_Value
			{
			private float _val = 0;
			public float Val
				{
				get { return _val; }
				set { _val = value; }
				}
			public WindowBindingData_Value(float val)
				{
				_val = val;
				}
			public override string ToString()
				{
				return String.Format("{0}", GetValue(_val));
				}

			private string GetValue(float v)
				{
				// A fractional part of at least 0.01 is shown with one decimal through
				// FloatFormatter. Otherwise the value is truncated to an integer, so 50.0 shows
				// "50" and 25.004 shows "25".
				if (v - (int)v >= 0.01f) return FloatFormatter.Set(v, "F1");
				return ((int)v).ToString("");
				}
			}

		public WindowBindingData(tInputType inputType, MainWindow mainWnd, float defaultDu, float defaultMaxFlow)
			{
			_types = BrilatoDevice_TypeSizes.Get();
			_inputType = inputType;
			_mainWnd = mainWnd;
			_defaultDu =  defaultDu;
			_defaultMaxFlow = defaultMaxFlow;
			// InitializeComponent must run before InitControls, because InitControls fills combos
			// that are created from XAML.
			InitializeComponent();
			InitControls();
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
				//combodu
					{
					List<float> duValues = new List<float>();
					int duIndex = -1;
					// Collects distinct Du values in first-seen order with a linear scan. For
					// example, types with Du 15, 20, 15 give the list 15, 20, and a default Du of
					// 20 gives duIndex 1.
					for (int i = 0; i < _types.Types.Count; i++)
						{
						int n;
						for (n = 0; n < duValues.Count; n++)
							{
							if (duValues[n] == _types.Types[i].Du) break;
							}
						if (n == duValues.Count)
							{
							duValues.Add(_types.Types[i].Du);
							if ((_defaultDu > 0) && (_defaultDu == _types.Types[i].Du)) duIndex = duValues.Count - 1;
							}
						}

					for (int i = 0; i < duValues.Count; i++)
						{
						comboBoxDu.Items.Add(new WindowBindingData_Value(duValues[i]));
						}

					if (duIndex != -1) comboBoxDu.SelectedIndex = duIndex;
					// Fills the max-flow combo for the preselected Du. With no match nothing is
					// selected, and the flow combo stays empty.
					UpdateMaxFlow();
					}
				} //try
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message);
				}

			switch (_inputType)
				{
				case tInputType.Manual:
					panelSerial.Visibility = System.Windows.Visibility.Visible;
					panelType.Visibility = System.Windows.Visibility.Visible;
					textSerial.Focus();
					break;
				case tInputType.Auto:
					panelSerial.Visibility = System.Windows.Visibility.Visible;
					panelType.Visibility = System.Windows.Visibility.Collapsed;
					textSerial.Focus();
					break;
				case tInputType.Partial:
					panelSerial.Visibility = System.Windows.Visibility.Collapsed;
					panelType.Visibility = System.Windows.Visibility.Visible;
					comboBoxDu.Focus();
					break;
				}

			_init = false;
			}

		private void UpdateMaxFlow()
			{
			int n1 = 0;
			int n2 = 0;
			int index = 0;
			List<float> maxflowValues = new List<float>();

			// Cleared on every call, so a Du change leaves no flows from the previous Du.
			comboBoxMaxFlow.Items.Clear();

			if (comboBoxDu.SelectedItem != null && comboBoxDu.SelectedItem.GetType() == typeof(WindowBindingData_Value))
				{
				WindowBindingData_Value val = comboBoxDu.SelectedItem as WindowBindingData_Value;
				try
					{
					for (n1 = 0; n1 < _types.Types.Count; n1++)
						{
						if (_types.Types[n1].Du == val.Val)
							{
							for (n2 = 0; n2 < maxflowValues.Count; n2++)
								{
								if (maxflowValues[n2] == _types.Types[n1].MaxFlow) break;
								}
							if (n2 == maxflowValues.Count) maxflowValues.Add(_types.Types[n1].MaxFlow);
							}
						}
					for (n1 = 0; n1 < maxflowValues.Count; n1++)
						{
						comboBoxMaxFlow.Items.Add(new WindowBindingData_Value(maxflowValues[n1]));
						// If the default flow is absent, index stays 0 and the first flow is
						// selected.
						if (_init && _defaultMaxFlow > 0 && _defaultMaxFlow == maxflowValues[n1]) index = n1;
						}
					if (comboBoxMaxFlow.Items.Count > 0) comboBoxMaxFlow.SelectedIndex = index;
					} //try
				catch (Exception e)
					{
					ShowExceptionMessageBox(e.Message);
					}
				}

			}

		#endregion //Init

		//заносит значения из контролов
		private bool GetValues()
			{
			try
				{
				// The serial is read only when its panel is visible (Manual and Auto).
				// UInt32.Parse throws on non-numeric or out-of-range text, and the catch turns
				// that into a message and false.
				if (panelSerial.Visibility == System.Windows.Visibility.Visible)
					{
					if (textSerial.Text.Equals(""))
						{
						ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("HARTCalibrReport_BindingData_Serial")));
						return false;
						}
					_serial = UInt32.Parse(textSerial.Text);
					}
				switch (_inputType)
					{
					case tInputType.Auto:
						{
						// Auto mode takes Du, max flow and device type from the stored record
						// instead of the combos. If no record is found, OK leaves the dialog open.
						if (!GetData(_serial)) return false;
						}
						break;
					case tInputType.Manual:
					case tInputType.Partial:
					default:
						{
						if (comboBoxDu.SelectedItem == null)
							{
							ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("HARTCalibrReport_BindingData_DU")));
							return false;
							}
						if (comboBoxMaxFlow.SelectedItem == null)
							{
							ShowExceptionMessageBox(FormatNotChosenMessage(StringProvider.GetString("HARTCalibrReport_BindingData_MaxFlow")));
							return false;
							}
						// The combos are filled only with WindowBindingData_Value items, so these
						// checks fail only for a foreign item, and then return false without a
						// message.
						if (comboBoxDu.SelectedItem.GetType() != typeof(WindowBindingData_Value)) return false;
						if (comboBoxMaxFlow.SelectedItem.GetType() != typeof(WindowBindingData_Value)) return false;
						_du = (comboBoxDu.SelectedItem as WindowBindingData_Value).Val;
						_maxFlow = (comboBoxMaxFlow.SelectedItem as WindowBindingData_Value).Val;
						} //case
						break;
					}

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
			// The dialog closes with a true result only after validation succeeds; otherwise it
			// stays open.
			if (GetValues()) DialogResult = true;
			}

		private void comboBoxDu_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			UpdateMaxFlow();
			}

		private bool GetData(uint serial)
			{
			bool retVal = false;
			try
				{
				DBFlowmeterRecBin brilatoRec = new DBFlowmeterRecBin();
				DBHart_Helper dbHart = new DBHart_Helper(_mainWnd, _mainWnd.MySQLDBSettings);
				// Fields change only when a record was found. Otherwise retVal stays false and the
				// previous values remain.
				if (dbHart.GetBrilatoLastRecord(serial, brilatoRec))
					{
					_du = brilatoRec.m_du;
					_maxFlow = brilatoRec.m_flowmax;
					_devtype = brilatoRec.m_devtype;
					retVal = true;
					}
				dbHart = null;
				} //try
			catch (Exception e)
				{
				ShowExceptionMessageBox(e.Message);
				}
			return retVal;
			}
		} //class WindowBindingData
	} //namespace TalreVel

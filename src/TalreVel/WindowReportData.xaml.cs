/*
 * Window that lays out a HART verification report. On construction it loads the multimeter and
 * resistor settings from a text file under the startup folder, creating and saving defaults when
 * loading returns null, then fills the controls. ForceUpdate always shows those settings, but
 * fills and shows the report grid only when Data is set; setting Data does not refresh the
 * controls, so ForceUpdate must be called afterwards. DetachContent and the size properties let
 * the report panel be taken out and placed elsewhere.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using CommonNamespace;
using TalreVel.Brilato;

namespace TalreVel
{
    public partial class WindowReportData : Window
    {
        private WindowReportProperties _properties;
        private HARTVerificationData _data;

        public WindowReportData()
        {
            InitializeComponent();

            _properties = ReStoreWindowReportProperties();
            if (_properties == null)
            {
                _properties = new WindowReportProperties();
                _properties.SetDefaults();
                // Saving at once writes the default file, so the next load finds it.
                StoreWindowReportProperties(_properties);
            }
            ForceUpdate();
        }

        public Panel ReportContent { get { return reportContent; } }

        public double ReportContentWidth { get { return reportContent.ActualWidth; } }
        public double ReportContentHeight { get { return reportContent.Height; } }

        internal void DetachContent()
        {
            // WPF gives an element only one logical parent, so the panel must leave this window's
            // logical tree before another container can take it.
            RemoveLogicalChild(reportContent);
            }

        public string FOLDER_Settings { get { return App.StartupPath + @"\Settings"; } }
        public string FOLDER_Settings_Exe { get { return FOLDER_Settings + @"\Exe"; } }

        /// <summary>
        /// Resolves to the startup folder followed by Settings\Exe\WindowReportData.txt.
        /// </summary>
        public string PATH_Properties { get { return FOLDER_Settings_Exe + @"\WindowReportData.txt"; } }

        internal HARTVerificationData Data { get { return _data; } set { _data = value; } }

        public void ForceUpdate()
        {


            textMultimeterName.Text = _properties.MultimetrName;
            textMultimeterValue.Text = _properties.MultimetrValue;

            textResistorName.Text = _properties.ResistorName;
            textResistorValue.Text = _properties.ResistorValue;

            if (_data == null)
            {
                // Without data the grid is hidden, and UpdateLayout runs so that sizes read
                // afterwards reflect the change.
                reportGrid.Visibility = Visibility.Hidden;
                UpdateLayout();
                return;
            }
            // Renders the first eight bytes of UniqueId as 16 uppercase hex digits, e.g. bytes 01,
            // AB, 00 and so on give 0x01AB00 and so on.
            textID.Text = string.Format("0x{0}{1}{2}{3}{4}{5}{6}{7}", _data.UniqueId[0].ToString("X2"), _data.UniqueId[1].ToString("X2"), _data.UniqueId[2].ToString("X2"), _data.UniqueId[3].ToString("X2"), _data.UniqueId[4].ToString("X2"), _data.UniqueId[5].ToString("X2"), _data.UniqueId[6].ToString("X2"), _data.UniqueId[7].ToString("X2"));
            textDate.Text = DateFormatter.Date_DDMMYYYY(_data.Date);
            
            textReportID.Text = "______";
            textFlowmeterType.Text = string.Format("{0} {1}", BrilatoDevice.GetStrFamilyType(_data.DevType), BrilatoDevice.GetStrDeviceType(_data.DevType));
            // Serial is zero-padded to six digits, e.g. 42 becomes 000042.
            flowMeterSerial.Text = _data.Serial.ToString("D6");
            
            textFlowLow.Text = "0";
            // A fractional part over 0.05 shows one decimal, e.g. 12.3 gives 12.3, while 12.02 is
            // truncated and shown as 12.
            if (Math.Abs(_data.MaxFlow - (int)_data.MaxFlow) > 0.05)
            {
                textFlowHigh.Text = FloatFormatter.Set(_data.MaxFlow, "F1");
            }
            else
            {
                textFlowHigh.Text = ((int)_data.MaxFlow).ToString();
            }

            // Voltages are divided by 1000 and shown with six decimals, e.g. 1250 is shown as 1.25
            // to six places.
            textVoltageLow.Text = FloatFormatter.SetD(_data.VoltageLow / 1000d, "F6");
            textVoltageHigh.Text = FloatFormatter.SetD(_data.VoltageHigh / 1000d, "F6");

            textCurrentLow.Text = FloatFormatter.SetD(_data.CurrentLow, "F4");
            textCurrentHigh.Text = FloatFormatter.SetD(_data.CurrentHigh, "F4");

            textErrorLow.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.Low), "F3");
            textErrorHigh.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.High), "F3");

            textErrorLimitLow.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.Low));
            textErrorLimitHigh.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.High));

            bool lowOk = _data.VerificationPassed(HARTVerificationData.tPoint.Low);
            bool highOk = _data.VerificationPassed(HARTVerificationData.tPoint.High);
            textConclusionLow.Text = lowOk ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            textConclusionHigh.Text = highOk ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            // The overall conclusion is valid only when both the low and the high points pass.
            textConclusionValue.Text =  (lowOk && highOk) ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid"); 
            // The dynamic range is written as min÷max, e.g. 1÷100.
            textDynRange.Text = string.Format("{0}÷{1}", _data.DynRangeMin, _data.DynRangeMax);
            
            
            reportGrid.Visibility = Visibility.Visible;
            // UpdateLayout forces a measure and arrange pass, so ActualWidth is current for
            // callers that read it straight after.
            UpdateLayout();
        }

        public WindowReportProperties ReStoreWindowReportProperties()
        {
            // Returns whatever WindowReportProperties.Load gives for the path; the constructor
            // treats null as missing settings.
            return WindowReportProperties.Load(PATH_Properties);
        }
        public void StoreWindowReportProperties(WindowReportProperties settings)
        {
            settings.Save(PATH_Properties);
        }
    }

}

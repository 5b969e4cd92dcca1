/*
 * Shows a verification report in a WPF window. Report properties are loaded from
 * WindowReportData2.txt under the startup folder's Settings\Exe path, and defaults are created and
 * saved when loading gives null. ForceUpdate copies the multimeter and resistor properties into
 * their text blocks. When Data is set, it also fills the device identity, the low and high
 * verification points and the overall conclusion. Callers assign Data and then call ForceUpdate,
 * which is the only place the grid and layout are refreshed.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Text;
using CommonNamespace;

namespace TalreVel
{
    public partial class WindowReportData2 : Window
    {
        private WindowReportProperties _properties;
        private HARTVerificationData _data = null;
		
        //###############################################

        public WindowReportData2()
        {
            InitializeComponent();

            // Saving the defaults right away writes the file, so the next window finds stored
            // properties.
            _properties = ReStoreWindowReportProperties();
            if (_properties == null)
            {
                _properties = new WindowReportProperties();
                _properties.SetDefaults();
                StoreWindowReportProperties(_properties);
            }

            ForceUpdate();
        }

        //###############################################

        public System.Windows.Controls.Panel ReportContent
        {
            get { return reportContent; }
        }

        //###############################################

        public double ReportContentWidth
        {
            // Width is the rendered ActualWidth, which is valid only after layout, while height
            // reads the Height property, which in WPF is NaN unless it is set.
            get { return reportContent.ActualWidth; }
        }

        //###############################################

        public double ReportContentHeight
        {
            get { return reportContent.Height; }
        }

        //###############################################

        internal void DetachContent()
        {
            // Removes the panel from the window's logical children; the panel object itself stays
            // available through ReportContent.
            this.RemoveLogicalChild(reportContent);
        }

        //###############################################

        public string FOLDER_Settings
        {
            get { return App.StartupPath + @"\Settings"; }
        }

        //###############################################

        public string FOLDER_Settings_Exe
        {
            get { return FOLDER_Settings + @"\Exe"; }
        }

        //###############################################

        public string PATH_Properties
        {
            get { return FOLDER_Settings_Exe + @"\WindowReportData2.txt"; }
        }

        //###############################################

        internal HARTVerificationData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        //###############################################

        public void ForceUpdate()
        {
            // F6 formats with six decimal places.
            const string floatFormat = "F6";

            #region Multimeter and resistor settings

            textMultimeterName.Text = _properties.MultimetrName;
            textMultimeterValue.Text = _properties.MultimetrValue;
            textResistorName.Text = _properties.ResistorName;
            textResistorValue.Text = _properties.ResistorValue;

            #endregion

            // Without data, only the property fields are filled. The grid is hidden, and layout is
            // updated before the early return.
            if (_data == null)
            {
                reportGrid.Visibility = Visibility.Hidden;

                UpdateLayout();

                return;
            }

            #region Flow meter information

            // Formats the first eight UniqueId bytes as two hex digits each after "0x"; bytes
            // 0x01, 0xAB, ... give "0x01AB...". The array must hold at least eight bytes.
            textID.Text = string.Format("0x{0}{1}{2}{3}{4}{5}{6}{7}",
                _data.UniqueId[0].ToString("X2"),
                _data.UniqueId[1].ToString("X2"),
                _data.UniqueId[2].ToString("X2"),
                _data.UniqueId[3].ToString("X2"),
                _data.UniqueId[4].ToString("X2"),
                _data.UniqueId[5].ToString("X2"),
                _data.UniqueId[6].ToString("X2"),
                _data.UniqueId[7].ToString("X2"));
            // The report ID is left as a placeholder and hidden.
            textReportID.Text = "______";
            textReportID.Visibility = Visibility.Hidden;
            textFlowmeterType.Text =
                string.Format("{0} {1}",
                     Brilato.BrilatoDevice.GetStrFamilyType(_data.DevType),
                     Brilato.BrilatoDevice.GetStrDeviceType(_data.DevType));

            flowMeterSerial.Text = _data.Serial.ToString("D6");

            // The listed DevType values show the adapter line, and every other value hides it.
            switch (_data.DevType)
            {
                case 0:
                case 5889:
                case 5895:
                case 5902:
                    panelT1adapterLine.Visibility = Visibility.Visible;
                    break;
                default:
                    panelT1adapterLine.Visibility = Visibility.Hidden;
                    break;
            }

            #endregion

            #region Verification results

            textFlowLow.Text = "0";
            // A flow whose fractional part is at most 0.05 is shown truncated to an integer: 25.03
            // gives "25", while 25.5 gives "25.5" through F1. Because the test uses truncation,
            // 24.97 has a fraction of 0.97 and is shown as "25.0".
            if (Math.Abs(_data.MaxFlow - (int)(_data.MaxFlow)) > 0.05)
            {
                textFlowHigh.Text = FloatFormatter.Set(_data.MaxFlow, "F1");
            }
            else
            {
                textFlowHigh.Text = ((int)(_data.MaxFlow)).ToString();
            }

            // Both voltages are divided by 1000 before they are formatted.
            textVoltageLow.Text = FloatFormatter.SetD(_data.VoltageLow / 1000, floatFormat);
            textVoltageHigh.Text = FloatFormatter.SetD(_data.VoltageHigh / 1000, floatFormat);

            textCurrentLow.Text = FloatFormatter.SetD(_data.CurrentLow, floatFormat);
            textCurrentHigh.Text = FloatFormatter.SetD(_data.CurrentHigh, floatFormat);

            // Errors and limits use the formatters' default format rather than F6.
            textErrorLow.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.Low));
            textErrorHigh.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.High));

            textErrorLimitLow.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.Low));
            textErrorLimitHigh.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.High));

            bool pass_verification_low = _data.VerificationPassed(HARTVerificationData.tPoint.Low);
            bool pass_verification_high = _data.VerificationPassed(HARTVerificationData.tPoint.High);
            textConclusionLow.Text = pass_verification_low ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            textConclusionHigh.Text = pass_verification_high ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");

            // The overall conclusion is valid only when both the low and the high point pass.
            textConclusionValue.Text = pass_verification_low && pass_verification_high ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");

            // The dynamic range is shown as min÷max.
            textDynRange.Text = string.Format("{0}÷{1}", _data.DynRangeMin, _data.DynRangeMax);
            
            #endregion

            #region Settings

            // The layout is forced after the grid is shown, so ActualWidth-based sizes such as
            // ReportContentWidth match the new content.
            reportGrid.Visibility = Visibility.Visible;

            UpdateLayout();

            #endregion
        }

        //###############################################

        public WindowReportProperties ReStoreWindowReportProperties()
        {
            // The constructor treats a null result as missing settings and replaces it with
            // defaults.
            return WindowReportProperties.Load(PATH_Properties);
        }

        //###############################################

        public void StoreWindowReportProperties(WindowReportProperties settings)
        {
            settings.Save(PATH_Properties);
        }
    }
}

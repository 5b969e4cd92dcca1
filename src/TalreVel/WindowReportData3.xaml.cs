/*
 * Shows the verification report for one controller in a window. The constructor loads the
 * instrument properties from the settings file, or creates defaults and saves them when loading
 * returns null. It then calls ForceUpdate, which fills the instrument fields from those properties
 * and the report fields from Data. Setting Data does not refresh the window, so callers set Data
 * and then call ForceUpdate. While Data is null the report grid stays hidden. ReportContent and
 * its size properties expose the panel to outside code, and DetachContent takes it out of this
 * window's logical tree.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using TalreVel.Brilato;
using CommonNamespace;

// ******************************************************************
// Класс окна для отображения и печати отчетов о поверки конкретного
//          экземпляра контроллера
// ******************************************************************

namespace TalreVel
{
    /// <summary>
    /// Логика взаимодействия для WindowReportData3.xaml
    /// </summary>
    public partial class WindowReportData3 : Window
    {
        /// <summary>
        /// Never null once the constructor has run, so ForceUpdate can read it without a check.
        /// </summary>
        private WindowReportProperties _properties;
        /// <summary>
        /// Null until Data is assigned; ForceUpdate hides the report grid while it is null.
        /// </summary>
        private HARTVerificationData _data;

        public WindowReportData3()
        {
            InitializeComponent();

            // A null result from Load leads to defaults, which are saved at once so the next start
            // finds a file.
            if ((_properties = ReStoreWindowReportProperties()) == null)
            {
                _properties = new WindowReportProperties();
                _properties.SetDefaults();

                StoreWindowReportProperties(_properties);
            }

            // Runs while _data is still null, so the window first opens with the instrument fields
            // filled and the report grid hidden.
            ForceUpdate();
        }

        /// <summary>
        /// Возвращает панель с информацией о результатах проверки
        /// </summary>
        /// <returns></returns>
        public Panel ReportContent { get { return reportContent; } }

        /// <summary>
        /// Возвращает ширину информационной панели отчета
        /// </summary>
        public double ReportContentWidth { get { return reportContent.ActualWidth; } }

        /// <summary>
        /// Возвращает высоту информационной панели отчета
        /// </summary>
        public double ReportContentHeight { get { return reportContent.Height; } }

        /// <summary>
        /// Removes reportContent from this window's logical tree so the panel can be given another
        /// logical parent.
        /// </summary>
        internal void DetachContent()
        {
            RemoveLogicalChild(reportContent);
        }

        #region Local Properties

        /// <summary>
        /// Инициализировать папку для хранения настроек
        /// </summary>
        public string FOLDER_Settings { get { return App.StartupPath + "\\Settings"; } }

        /// <summary>
        /// Инициализировать папку для хранения настроек исполнительного файла
        /// </summary>
        public string FOLDER_Settings_Exe { get { return FOLDER_Settings + "\\Exe"; } }

        /// <summary>
        /// Возвращает путь к файлу свойств
        /// </summary>
        public string PATH_Properties { get { return FOLDER_Settings_Exe + "\\WindowReportData3.txt"; } }

        #endregion

        #region Data

        /// <summary>
        /// Возвращает или задает данные о результатах проверки
        /// </summary>
        internal HARTVerificationData Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// Обновляет информацию в окне
        /// </summary>
        public void ForceUpdate()
        {
            // If _data is null, reading Method throws and the catch leaves this default, so a
            // window without data shows the voltage grid.
            AppSettings_Common.tMethod method = AppSettings_Common.tMethod.voltage_method;
            try
            {
                method = _data.Method;
            }
            catch (Exception) { }

            // Only current_method selects the current grid; any other method value shows the
            // voltage grid.
            if (method == AppSettings_Common.tMethod.current_method)
            {
                gridCurrent.Visibility = System.Windows.Visibility.Visible;
                gridVoltage.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                gridCurrent.Visibility = System.Windows.Visibility.Collapsed;
                gridVoltage.Visibility = System.Windows.Visibility.Visible;
            }

            // These are filled before the null check on _data, so they show even when there is no
            // report data.
            textMultimeterName.Text = _properties.MultimetrName;
            textMultimeterValue.Text = _properties.MultimetrValue;
            textResistorName.Text = _properties.ResistorName;
            textResistorValue.Text = _properties.ResistorValue;

            // тут все стандартные значения заполнили

            // если данных о результатах проверки нет, скрываем всю панель
            if (_data == null)
            {
                // Hidden, not Collapsed, so the grid keeps its layout space.
                reportGrid.Visibility = Visibility.Hidden;
                UpdateLayout();
                return;
            }

            // AdapterType 2 selects the test report heading; every other value gets the
            // verification report heading.
            switch (_data.AdapterType)
            {
                
                case 2: textHeader.Text = StringProvider.GetString("HARTCalibrReport_TestReportTable"); break;
                
                default: textHeader.Text = StringProvider.GetString("HARTCalibrReport_VerificationReportTable"); break;
            }

            // заполняем параметры
            textID.Text = string.Format("0x{0}{1}{2}{3}{4}{5}{6}{7}",
                _data.UniqueId[0].ToString("X2"),
                _data.UniqueId[1].ToString("X2"),
                _data.UniqueId[2].ToString("X2"),
                _data.UniqueId[3].ToString("X2"),
                _data.UniqueId[4].ToString("X2"),
                _data.UniqueId[5].ToString("X2"),
                _data.UniqueId[6].ToString("X2"),
                _data.UniqueId[7].ToString("X2"));
            // The full name is built from DevType, Du cast to ushort, and MaxFlow.
            textFlowmeterType.Text = string.Format("{0} {1}", BrilatoDevice.GetStrFamilyType(_data.DevType), BrilatoDevice.GetStrFullName(_data.DevType, (ushort)_data.Du, _data.MaxFlow, ""));
            // Pads the serial to six digits, for example 42 becomes "000042".
            flowMeterSerial.Text = _data.Serial.ToString("D6");

            // Only device types 0, 5889, 5895 and 5902 show the adapter line; any other type hides
            // it.
            switch (_data.DevType)
            {
                case 0:
                case 5889:
                case 5895:
                case 5902:
                    {
                        panelT1adapterLine.Visibility = Visibility.Visible;
                        break;
                    }
                default:
                    panelT1adapterLine.Visibility = Visibility.Hidden;
                    break;
            }

            // The lower flow point is always shown as 0 in both grids.
            textFlowLow.Text = textFlowLowCur.Text = "0";

            // A fractional part above 0.05 gets one decimal: 12.5 leaves 0.5 and is formatted with
            // F1, while 40.03 leaves 0.03 and prints as "40".
            if (Math.Abs(_data.MaxFlow - ((int)_data.MaxFlow)) > 0.05)
            {
                textFlowHigh.Text =
                    textFlowHighCur.Text = FloatFormatter.Set(_data.MaxFlow, "F1");
            }
            else
            {
                textFlowHigh.Text = textFlowHighCur.Text = ((int)_data.MaxFlow).ToString();
            }

            // данные для напряжения из базы данных поверки приходят в милливольтах
            textVoltageLow.Text = FloatFormatter.SetD(_data.VoltageLow / 1000.0, "F6");
            // For example, a stored 4000 is divided to 4.0 and passed with format F6.
            textVoltageHigh.Text = FloatFormatter.SetD(_data.VoltageHigh / 1000.0, "F6");
            // Each value is written to both the voltage-grid field and its "Cur" twin, so the
            // report is complete whichever grid is visible.
            textCurrentLow.Text = textCurrentLowCur.Text = FloatFormatter.SetD(_data.CurrentLow, "F4");
            textCurrentHigh.Text = textCurrentHighCur.Text = FloatFormatter.SetD(_data.CurrentHigh, "F4");
            textRLow.Text = FloatFormatter.SetD(_data.ResistanceLow, "F4");
            textRHigh.Text = FloatFormatter.SetD(_data.ResistanceHigh, "F4");
            textErrorLow.Text = textErrorLowCur.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.Low), "F3");
            textErrorHigh.Text = textErrorHighCur.Text = FloatFormatter.SetD(_data.GetError(HARTVerificationData.tPoint.High), "F3");
            // The error limits are passed without a format string, unlike the errors above, which
            // use F3.
            textErrorLimitLow.Text = textErrorLimitLowCur.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.Low));
            textErrorLimitHigh.Text = textErrorLimitHighCur.Text = FloatFormatter.Set(_data.GetErrorProcLimit(HARTVerificationData.tPoint.High));
            // Both results are computed once and reused for the per-point conclusions and the
            // overall one.
            bool verificationPassedLow = _data.VerificationPassed(HARTVerificationData.tPoint.Low);
            bool verificationPassedHigh = _data.VerificationPassed(HARTVerificationData.tPoint.High);
            textConclusionLow.Text = textConclusionLowCur.Text =
                    verificationPassedLow ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            textConclusionHigh.Text = textConclusionHighCur.Text =
                    verificationPassedHigh ? StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            // участие нижней и верхней точек
            textConclusionValue.Text = (verificationPassedLow && verificationPassedHigh) ?
                    StringProvider.GetString("HARTCalibrReport_Valid") : StringProvider.GetString("HARTCalibrReport_Invalid");
            // The dynamic range is shown as min÷max using the default formatting of each value.
            textDynRange.Text = string.Format("{0}÷{1}", _data.DynRangeMin, _data.DynRangeMax);

            // Made visible again because an earlier call with null data may have hidden the grid;
            // UpdateLayout then refreshes ActualWidth, which ReportContentWidth reads.
            reportGrid.Visibility = Visibility.Visible;
            UpdateLayout();
        }

        /// <summary>
        /// Читает данные о свойсвах из постоянного хранилища
        /// </summary>
        public WindowReportProperties ReStoreWindowReportProperties()
        {
            // Reads Settings\Exe\WindowReportData3.txt under App.StartupPath.
            return WindowReportProperties.Load(PATH_Properties);
        }

        /// <summary>
        /// Записывает данные о свойствах
        /// </summary>
        public void StoreWindowReportProperties(WindowReportProperties settings)
        {
            // Writes to the same path that ReStoreWindowReportProperties reads, so saved values
            // come back on the next start.
            settings.Save(PATH_Properties);
        }

        #endregion
    }

}

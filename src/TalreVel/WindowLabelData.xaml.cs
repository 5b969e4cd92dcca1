using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalreVel
{
    /// <summary>
    /// Lays out one printed label (6 x 3 cm at zoom 1): adapter name, serial number and unique id.
    /// Like WindowReportData3, the window only builds the content; the printing code takes it.
    /// </summary>
    public partial class WindowLabelData : Window
    {
        private PrintLabels.PrintLabels_Data _data;

        public WindowLabelData()
        {
            InitializeComponent();
        }

        public Panel ReportContent { get { return reportContent; } }

        internal PrintLabels.PrintLabels_Data Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// Scales the label: 1 is its natural size.
        /// </summary>
        public void Zoom(double factor)
        {
            reportContent.LayoutTransform = new ScaleTransform(factor, factor);
        }

        /// <summary>
        /// Breaks the logical-tree link between this window and reportContent, so the panel can be
        /// given another logical parent.
        /// </summary>
        internal void DetachContent()
        {
            RemoveLogicalChild(reportContent);
        }

        /// <summary>
        /// Fills the label from Data; with no data the label stays blank.
        /// </summary>
        public void ForceUpdate()
        {
            if (_data == null) return;
            textAdapterName.Text = _data.AdapterName;
            textSerial.Text = _data.StrSerial;
            textID.Text = _data.StrID;
            UpdateLayout();
        }
    }
}

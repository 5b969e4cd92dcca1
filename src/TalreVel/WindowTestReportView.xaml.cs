/*
 * A window whose content grid is detached and exposed for hosting elsewhere, showing six report
 * entries, "Report 1" to "Report 6", with the same embedded image. Double-clicking an entry steps
 * its image width through a cycle of sizes. Two buttons render visuals to PNG files through
 * ImageSaver at an enlarged pixel size: the window's own grid, and the report content of a
 * WindowReportData3 window opened off-screen for the purpose.
 */
namespace TalreVel {
    using CommonNamespace;
    
    
    /// <summary>
    /// Логика взаимодействия для WindowTestReportView.xaml
    /// </summary>
    public partial class WindowTestReportView : System.Windows.Window{
	private const int MAX_COMM_PORTS_CNT = 64;
        private MainWindow _mainWnd;
        private Source.InterParameters _interParameters;
        private System.Threading.AutoResetEvent _busyevent = new System.Threading.AutoResetEvent(false);
        private object _busysync = new object();
        private string _workFolder = "";
        
	public WindowTestReportView(MainWindow mainWnd)
	{
	    this._mainWnd = mainWnd;
            _workFolder = App.StartupPath;
            this.InitializeComponent();

            // An element can have only one logical parent, so the content is removed from the
            // window before its grid is handed out through CategoriesContent.
            this.RemoveLogicalChild(this.Content);
            // App.LanguageChanged is static, so from here on it holds a reference to this window
            // through the handler.
            App.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);

            System.Collections.ObjectModel.ObservableCollection<WindowTestReportView_ReportData> reportsList = new System.Collections.ObjectModel.ObservableCollection<WindowTestReportView_ReportData>();
            // NaN marks an entry with no width set, which is the first state of the double-click
            // cycle.
            reportsList.Add(new WindowTestReportView_ReportData("Report 1", LoadImage("Pics/report.png"), double.NaN));
            reportsList.Add(new WindowTestReportView_ReportData("Report 2", LoadImage("Pics/report.png"), double.NaN));
            reportsList.Add(new WindowTestReportView_ReportData("Report 3", LoadImage("Pics/report.png"), double.NaN));
            reportsList.Add(new WindowTestReportView_ReportData("Report 4", LoadImage("Pics/report.png"), double.NaN));
            reportsList.Add(new WindowTestReportView_ReportData("Report 5", LoadImage("Pics/report.png"), double.NaN));
            reportsList.Add(new WindowTestReportView_ReportData("Report 6", LoadImage("Pics/report.png"), double.NaN));
            
	    this.listReports.ItemsSource = reportsList;
        }

        private System.Windows.Media.Imaging.BitmapImage LoadImage(string filename) {
            // Paths are relative to Resources in the TalreVel assembly, so "Pics/report.png"
            // becomes "/TalreVel;component/Resources/Pics/report.png", and the file must be built
            // into that assembly as a resource.
            return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/TalreVel;component/Resources/"+filename, System.UriKind.Relative));
        }

        public System.Windows.Controls.Grid CategoriesContent {
            get {
                return this.GridContent;
            }
        }
        
        internal Source.InterParameters InterParameters {
            get {
                return this._interParameters;
            }
            set {
                this._interParameters = value;
            }
        }
        
        private void OnLanguageChanged(object sender, System.EventArgs e) {
            
		}
        
        private void GridContent_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            
        }
        
        private void Window_Closed(object sender, System.EventArgs e) {
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e) {
            float imageScaleRatio = 10;
            // The bitmap is ten times the grid's on-screen size, so 300 by 200 becomes 3000 by
            // 2000 pixels, with fractions truncated by the cast.
            ImageSaver.SaveControlImage(GridContent, (int)(this.GridContent.ActualWidth * imageScaleRatio), (int)(this.GridContent.ActualHeight * imageScaleRatio), "D:\\pic.png");
        }

        private void listReports_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                if (sender is System.Windows.Controls.ListView) {
                    System.Windows.Controls.ListView listView = sender as System.Windows.Controls.ListView;
                    if (listView.SelectedItems.Count == 1) {
                        object item = listView.SelectedItem;
                        if (item != null && item is WindowTestReportView_ReportData) {
                            WindowTestReportView_ReportData data = item as WindowTestReportView_ReportData;
                            // From NaN the width becomes half the image's width, then halves while
                            // it is at least 400, then returns to NaN; an image 1600 wide steps
                            // through 800, 400, 200 and back to NaN.
                            if (double.IsNaN(data.ImageWidth)) {
                                data.ImageWidth = data.ImageData.Width / 2;
                            } else if (data.ImageWidth >= 400) {
                                data.ImageWidth /= 2;
                            } else {
                                data.ImageWidth = double.NaN;                                
                            }
                            data.ForceUpdate();
                        }
                    }
                }
            } catch (System.Exception eXc) {
				System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
			}
        }

        private void button2_Click(object sender, System.Windows.RoutedEventArgs e) {
            WindowReportData3 window = new WindowReportData3();
            window.ShowInTaskbar = false;
            window.ShowActivated = false;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // Showing the window gives the report content a layout and size to render; placing it
            // 100 units above the screen top, unactivated and out of the taskbar, keeps it from
            // being seen.
            window.Top = -(window.Height + 100);
            window.Show();
            float imageScaleRatio = 3;
            System.Windows.Media.Visual visual = window.ReportContent;
            // Rendered at three times the report content's size before the window is hidden and
            // closed.
            ImageSaver.SaveControlImage(visual, (int)(window.ReportContentWidth * imageScaleRatio), (int)(window.ReportContentHeight * imageScaleRatio), "D:\\report.png");            
            window.Hide();
            window.Close();
            window = null;
        }

        private void button3_Click(object sender, System.Windows.RoutedEventArgs e) {
             
        }

        public System.Windows.Documents.FixedDocumentSequence Document { get; set; }
    }
}

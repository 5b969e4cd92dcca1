/*
 * Prints one page for each label entry through the WPF print dialog. OnPrint shows the dialog with
 * the page range limited to 1..LabelsData.Count. It then builds a FixedDocument sized to the
 * printable area of the chosen printer and prints it with the selected range. CreateFixedDocument
 * renders each entry by filling a WindowLabelData window, detaching its ReportContent and placing
 * it in a page-sized grid. The content is either centred or offset in centimetres, and scaled by
 * Zoom percent. Errors in either step are shown through MainWnd when it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;

using CommonNamespace;

namespace TalreVel
{
    class PrintLabels
    {
        /// <summary>
        /// Text for one label, giving one printed page; the only constructor overwrites all three
        /// defaults.
        /// </summary>
        internal class PrintLabels_Data
        {
            private string _strSerial = "---";
            private string _strID = "---";
            private string _adapterName = "РСХ";

            public string StrSerial { get { return _strSerial; } set { _strSerial = value; } }
            public string StrID { get { return _strID; } set { _strID = value; } }
            public string AdapterName { get { return _adapterName; } set { _adapterName = value; } }

            public PrintLabels_Data(string strSerial, string strID, string adapterName)
            {
                _strSerial = strSerial;
                _strID = strID;
                _adapterName = adapterName;
            }
        }

        private MainWindow _mainWnd = null;
        public MainWindow MainWnd { get { return _mainWnd; } set { _mainWnd = value; } }

        /// <summary>
        /// List order sets page order: entry i becomes page i+1, and the count becomes the dialog's
        /// MaxPage.
        /// </summary>
        internal List<PrintLabels_Data> LabelsData { get { return _labelsData; } set { _labelsData = value; } }

        private List<PrintLabels_Data> _labelsData = new List<PrintLabels_Data>();

        private double _leftOffset;
        private double _rightOffset;
        private bool _center;

        public double LeftOffset
        {
            set { _leftOffset = value; }
            get { return _leftOffset; }
        }

        public double RightOffset
        {
            set { _rightOffset = value; }
            get { return _rightOffset; }
        }

        /// <summary>
        /// A percentage that CreateFixedDocument divides by 100, so 100 passes 1.0 to the window
        /// and 150 passes 1.5.
        /// </summary>
        private double _zoom = 100;
        public double Zoom
        {
            set { _zoom = value; }
            get { return _zoom; }
        }

        /// <summary>
        /// When true, both offsets are ignored and the label is centred with a zero margin.
        /// </summary>
        public bool Center
        {
            set { _center = value; }
            get { return _center; }
        }

        public PrintLabels()
        {
        }

        internal void OnPrint()
        {
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                printDialog.UserPageRangeEnabled = true;
                printDialog.MinPage = 1;
                printDialog.MaxPage = (uint)(_labelsData.Count);

                bool? result = printDialog.ShowDialog();
                if (result == true)
                {
                    // Without a user range, every page from MinPage to MaxPage is printed; for
                    // example, 5 labels give range 1–5.
                    PageRange pageRange = printDialog.PageRangeSelection == System.Windows.Controls.PageRangeSelection.UserPages ?
                                           printDialog.PageRange : new PageRange((int)printDialog.MinPage, (int)printDialog.MaxPage);
                    // The document is built after the dialog closes so that its page size matches
                    // the chosen printer. All pages are built even when only a subset is selected,
                    // and the range given next limits what is printed.
                    FixedDocument fixedDocument = CreateFixedDocument(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    DocumentPaginator documentPaginator = new PageRangeDocumentPaginator(fixedDocument.DocumentPaginator, pageRange);
                    printDialog.PrintDocument(documentPaginator, "HARTLabel");
                }
            }
            catch (Exception excp)
            {
                // Failures from the dialog, the build or printing are reported only when MainWnd
                // is set; otherwise they are swallowed.
                if (_mainWnd != null)
                    _mainWnd.ShowExceptionMessageBox(excp.Message);
            }
        }

        private FixedDocument CreateFixedDocument(double pageWidth, double pageHeight)
        {
            FixedDocument fixedDocument = null;

            try
            {
                fixedDocument = new FixedDocument();
                fixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(pageWidth, pageHeight);
                for (int i = 0; i < _labelsData.Count; i++)
                {
                    // A new window is created for each label to lay out its content, with taskbar
                    // and activation turned off.
                    WindowLabelData wnd = new WindowLabelData();
                    wnd.ShowInTaskbar = false;
                    wnd.ShowActivated = false;
                    wnd.Zoom(this.Zoom / 100);
                    {
                        // Data is assigned before ForceUpdate and DetachContent, so the detached
                        // content already shows this entry.
                        wnd.Data = _labelsData[i];
                        wnd.ForceUpdate();
                        wnd.DetachContent();
                    }
                    FixedPage fixedPage = new FixedPage();
                    fixedPage.Width = pageWidth;
                    fixedPage.Height = pageHeight;

                    Grid grid = new Grid();
                    grid.Width = pageWidth;
                    grid.Height = pageHeight;
                    grid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

                    if (this.Center)
                    {
                        wnd.ReportContent.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        wnd.ReportContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        wnd.ReportContent.Margin = new System.Windows.Thickness(0);
                    }
                    else
                    {
                        wnd.ReportContent.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        wnd.ReportContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        // The offsets are in centimetres, and LengthConverter turns them into
                        // device-independent units; 1 cm gives about 37.8. LeftOffset becomes the
                        // left margin, and RightOffset is applied as the top margin.
                        wnd.ReportContent.Margin = new System.Windows.Thickness((double)new System.Windows.LengthConverter().ConvertFrom(LeftOffset.ToString() + "cm"),
                                                                                 (double)new System.Windows.LengthConverter().ConvertFrom(RightOffset.ToString() + "cm"),
                                                                                 0, 0);
                    }

                    // A WPF element can have only one parent, so ReportContent has to be detached
                    // from the window before it is added here.
                    grid.Children.Add(wnd.ReportContent);

                    fixedPage.Children.Add(grid);

                    // PageContent takes its FixedPage through IAddChild.
                    PageContent pageContent = new PageContent();
                    ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);
                    fixedDocument.Pages.Add(pageContent);

                    // The content now belongs to the page, so its host window is closed before the
                    // next label is built.
                    wnd.Close();
                    wnd = null;
                }
            }
            catch (Exception excp)
            {
                if (_mainWnd != null)
                    _mainWnd.ShowExceptionMessageBox(excp.Message);
            }
            // After an exception, the document still holds the pages built so far and is returned
            // as is, so OnPrint may print fewer labels than listed.
            return fixedDocument;
        }
    }
}

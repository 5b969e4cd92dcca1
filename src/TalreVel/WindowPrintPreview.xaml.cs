/*
 * Preview window that shows a fixed document in a DocumentViewer scaled to one page across, and
 * hands printing back to the caller through a callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalreVel
{
    public partial class WindowPrintPreview : Window
    {
        public delegate void OnPrintDelegate();
        private OnPrintDelegate _onPrint;

        private FixedDocument _document;
        public WindowPrintPreview(FixedDocument document, OnPrintDelegate onPrint)
        {
            _onPrint = onPrint;
            _document = document;
            InitializeComponent();
            viewer.Document = document as IDocumentPaginatorSource;
            viewer.FitToMaxPagesAcross(1);
            DocumentViewer.FitToMaxPagesAcrossCommand.Execute("1", viewer);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The print command binding calls the callback given at construction; with a null callback
        /// the command does nothing.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_onPrint!=null)
            {
                _onPrint();
            }
        }
    }
}

/*
 * Code-behind for a user control whose XAML defines a Border named container. The control exposes
 * that Border to the rest of the assembly through Container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Markup;
using System.Windows.Annotations;
using System.Windows.Media;

namespace TalreVel.Controls
{
    /// <summary>
    /// Interaction logic for DocumentViewer.xaml
    /// </summary>
    public partial class DocumentViewer : UserControl
    {
        internal Border Container
        {
            get { return container; }
        }

        public DocumentViewer()
        {
            InitializeComponent();
            
            // NaN width and height mean automatic size in WPF, and with Stretch alignment the
            // control fills the layout slot its parent gives it.
            Width = double.NaN;
            Height = double.NaN;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        }
    }
}

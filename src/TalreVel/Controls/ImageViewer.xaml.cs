/*
 * Hosts an image in a user control that fills its parent and exposes the shown picture as a
 * BitmapImage property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TalreVel.Controls
{
	/// <summary>
    /// Interaction logic for ImageViewer.xaml
	/// </summary>
    public partial class ImageViewer : UserControl
    {
        public ImageViewer()
        {
			this.InitializeComponent();
            // NaN width and height let layout size the control, so with Stretch alignment it takes
            // all the space its container gives it.
            this.Width = double.NaN;
            this.Height = double.NaN;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
		}

        public BitmapImage BitmapImage
        {
            get { return (BitmapImage)image.Source; }
            set { image.Source = value; }
        }
    }
}

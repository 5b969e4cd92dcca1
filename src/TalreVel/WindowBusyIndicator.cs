/*
 * A plain WPF window with no behaviour of its own beyond its XAML markup.
 */
using System.Windows;

namespace TalreVel
{
	public partial class WindowBusyIndicator : Window
	{
		public WindowBusyIndicator()
		{
			// Builds the window's content from its XAML; without this call it shows empty.
			this.InitializeComponent();
		}
	}
}

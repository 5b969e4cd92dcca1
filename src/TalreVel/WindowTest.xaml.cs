using System.Windows;
using System.Windows.Controls;

namespace TalreVel
{
   /// <summary>
   /// Interaction logic for WindowTest.xaml
   /// </summary>
   public partial class WindowTest : Window
   {
      public WindowTest()
      {
         // Builds the window from WindowTest.xaml, which holds only an empty Grid.
         InitializeComponent();
      }
   }
}

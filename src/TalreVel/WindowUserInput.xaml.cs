/*
 * Builds a dialog whose visible input boxes are picked by the constructor's arguments. On OK, each
 * visible numeric box is parsed into Value1 or Value2 with FloatFormatter, and the dialog closes
 * with a true result only if they all parse. In masked mode text1 is hidden, so only Password
 * carries the input and Value1 keeps its old value.
 */
using System;
using System.Windows;
using CommonNamespace;

namespace TalreVel
{
    /// <summary>
    /// Asks the operator for one or two numbers, or for a masked text. OK is accepted only when
    /// every shown number parses.
    /// </summary>
    public partial class WindowUserInput : Window
    {
        public double Value1;
        public double Value2;

        public string Password
        {
            get { return password1.Password; }
        }

        public WindowUserInput(string title, string prompt1, string prompt2, double value2, bool masked)
        {
            InitializeComponent();
            Title = title;
            label1.Content = prompt1;
            if (masked)
            {
                text1.Visibility = Visibility.Collapsed;
                password1.Visibility = Visibility.Visible;
                password1.Focus();
            }
            else
                text1.Focus();
            // The second box appears only when prompt2 is given, filled with value2; otherwise
            // value2 is ignored.
            if (prompt2 != null)
            {
                label2.Content = prompt2;
                text2.Text = FloatFormatter.SetD(value2);
                label2.Visibility = text2.Visibility = Visibility.Visible;
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Visibility decides what gets parsed, so the hidden text1 in masked mode is
                // skipped.
                if (text1.Visibility == Visibility.Visible)
                    Value1 = FloatFormatter.GetD(text1.Text);
                if (text2.Visibility == Visibility.Visible)
                    Value2 = FloatFormatter.GetD(text2.Text);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // DialogResult is not set here, so the dialog stays open and the operator can
                // correct the entry.
                MessageBox.Show(this, ex.Message, StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }
}

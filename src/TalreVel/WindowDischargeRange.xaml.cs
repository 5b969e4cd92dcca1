/*
 * Modal dialog for editing a minimum and a maximum flow. The constructor stores the incoming
 * values and the main window, builds the XAML controls, copies the values into the two text boxes
 * and focuses the minimum field. Pressing OK parses both boxes. On success DialogResult becomes
 * true and the caller reads MinFlow and MaxFlow. On any exception its message is shown and the
 * dialog stays open.
 */
using TalreVel.Brilato;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommonNamespace;

namespace TalreVel
{
    public partial class WindowDischargeRange : Window
    {
        #region Fields

        private float _minFlow;
        private float _maxFlow;

        private MainWindow _mainWnd;
        #endregion
        #region Properties

        BrilatoDevice_TypeSizes _types;

        public float MinFlow
        {
            get { return _minFlow; }
            set { _minFlow = value; }
        }

        public float MaxFlow
        {
            get { return _maxFlow; }
            set { _maxFlow = value; }
        }
        #endregion
        #region Constructors

        public WindowDischargeRange(MainWindow mainWnd, float minFlow, float maxFlow)
        {

            _types = BrilatoDevice_TypeSizes.Get();


            _minFlow = minFlow;
            _maxFlow = maxFlow;
            _mainWnd = mainWnd;
            // InitializeComponent must run before SetValues and Focus, because textMin and textMax
            // exist only after it.
            InitializeComponent();
            SetValues();

            textMin.Focus();
        }
        #endregion

        private void ShowExceptionMessageBox(string msg)
        {
            MessageBox.Show(msg, StringProvider.GetString("MessageBoxes_Exception"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        private void ShowInformationMessageBox(string msg)
        {
            MessageBox.Show(msg, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        private string FormatNotChosenMessage(string parameter)
        {
            return string.Format("{0} (\"{1}\")", StringProvider.GetString("AppSettings_ParameterNotChosen"), parameter);
        }


        private void SetValues()
        {
            textMin.Text = FloatFormatter.Set(_minFlow);
            textMax.Text = FloatFormatter.Set(_maxFlow);
        }

        private bool GetValues()
        {
            try
            {
                _types.GetMaximalMaxFlow();
                
                // The fields are assigned one after the other, so if textMax fails to parse,
                // _minFlow already holds the new minimum.
                _minFlow = FloatFormatter.Get(textMin.Text);
                _maxFlow = FloatFormatter.Get(textMax.Text);

                
                return true;
            }
            catch (Exception ex)
            {
                ShowExceptionMessageBox(ex.Message);
                return false;
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            if (GetValues())
                DialogResult = true;
        }
    }
}

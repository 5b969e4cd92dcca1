/*
 * Collects a list of unsigned serial numbers entered in a text box, either from a bar-code scanner
 * or typed by hand. Each text change restarts a timer, and when input pauses for the interval (1.5
 * s with bar codes, 7 s without) the tick takes the text as one serial; with bar codes off, Return
 * also takes it at once. GetSerial parses the text, appends it as a new row numbered Count + 1
 * unless it is already listed, and clears the box. The rows bound to the list view are copied into
 * Serials only when OK confirms a non-empty list; until then Serials holds the rows passed in.
 */
namespace TalreVel {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using CommonNamespace;
    
    
    /// <summary>
    /// Логика взаимодействия для WindowSerialList.xaml
    /// </summary>
    public partial class WindowSerialList : System.Windows.Window {
        
	private DispatcherTimer _timer;
        private TimeSpan _barCodeInterval = new TimeSpan(0, 0, 0, 1, 500);
	private TimeSpan _manualInterval = new TimeSpan(0, 0, 0, 7, 0);
        private System.Collections.ObjectModel.ObservableCollection<WindowSerialList_Data> _serialsData;
	/// <summary>
	/// Read by the caller through Serials; it is replaced in the constructor and refilled only by
	/// buttonOk_Click, so removals and new scans do not show here before OK.
	/// </summary>
	private List<uint> _serials = new List<uint>();
        private bool _useBarCode = true;
        
        public WindowSerialList(System.Collections.Generic.List<WindowSerialList_Data> serials, bool useBarCode) {
            this.InitializeComponent();
            this._useBarCode = useBarCode;
            this._timer = new DispatcherTimer();
            this._timer.Tick += new System.EventHandler(this.timerOnTick);
            this._timer.Interval = (this._useBarCode) ? this._barCodeInterval : this._manualInterval;
	    this._serialsData = new System.Collections.ObjectModel.ObservableCollection<WindowSerialList_Data>();
	    this._serials = new List<uint>();
	    if (serials != null) {
		for (int i = 0; i < serials.Count; i++) {
		    // Incoming rows are renumbered from 1 in list order and only their serials are kept;
		    // duplicates in the input are not filtered, unlike in GetSerial.
		    this._serialsData.Add(new WindowSerialList_Data((uint)(i + 1), serials[i].Serial));
		}
	    }
            this.listSerials.ItemsSource = this._serialsData;
	    for (int i = 0; i < this._serialsData.Count; i++) {
		this._serials.Add(this._serialsData[i].Serial);
	    }
            this.checkUseBarCode.IsChecked = useBarCode;
	    this.textSerialNumber.Focus();
        }        

        public WindowSerialList(bool useBarCode) : this(null, useBarCode) { }
        
        public WindowSerialList() : this(null, true) { }

	public List<uint> Serials {
	    get {
		return this._serials;
	    }
	}

	/// <summary>
	/// Setting this changes only the field; the timer interval and the check box follow it only in
	/// the constructor and the check box handlers.
	/// </summary>
	public bool UseBarCode {
	    get {
		return this._useBarCode;
	    }
	    set {
		this._useBarCode = value;
	    }
	}
	
        private void GetSerial()
        {
            // The timer repeats, so it is stopped first; if parsing below throws, no further ticks
            // repeat the error and the text stays for correction.
            this._timer.Stop();           
            // Throws on empty text, non-digits, a sign or a value above 4294967295; each caller
            // catches it and shows the message.
            uint serial = uint.Parse(this.textSerialNumber.Text);
            int i = 0; 
            for (i = 0; i < this._serialsData.Count; i++) {
                if (this._serialsData[i].Serial == serial) { break; }
            }
            // The loop leaves i equal to Count only when no row matched; with rows 5 and 7,
            // scanning 7 adds nothing and scanning 9 adds row 3 with serial 9.
            if (i == this._serialsData.Count) {
                this._serialsData.Add(new WindowSerialList_Data((uint)(this._serialsData.Count + 1), serial));
            }                        
            // Clearing raises TextChanged with empty text, which stops the timer without
            // restarting it.
            this.textSerialNumber.Text = "";
        }

        private void timerOnTick(object sender, System.EventArgs e) {
            try {
                this.GetSerial();
            } catch (System.Exception eXc) {
                System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        private void textSerialNumber_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            try {
                string text = this.textSerialNumber.Text;
                this._timer.Stop();
                // Every character restarts the countdown, so a scanner's burst of characters is
                // read as one value once it stops; this also runs in manual mode, with the longer
                // interval.
                if (!text.Equals("")) {
                    this._timer.Start();
                }
            } catch (System.Exception eXc) {
                System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        private void buttonOk_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if (this._serialsData.Count == 0) {
                    System.Windows.MessageBox.Show(StringProvider.GetString("Window_DeviceList_SerialListEmpty"), StringProvider.GetString("MessageBoxes_Information"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    return;
                }
		// Serials is rebuilt from the rows only here, after the empty check, so a cancelled dialog
		// keeps what was passed in.
		this._serials.Clear();
                for (int i = 0; i < this._serialsData.Count; i++) {
		    this._serials.Add(this._serialsData[i].Serial);
                }
                // Setting DialogResult to true closes a window shown with ShowDialog and returns
                // true to its caller.
                this.DialogResult = true;
            } catch (System.Exception eXc) {
                System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }            
        }

        private void buttonRemove_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if (listSerials.SelectedItems.Count == 1 && listSerials.SelectedItem != null && listSerials.SelectedItem.GetType() == typeof(WindowSerialList_Data) && System.Windows.MessageBox.Show(StringProvider.GetString("GroupWrite_DeleteRecord") + "?"
                        , StringProvider.GetString("MessageBoxes_Confirmation"), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
                {
                    this._serialsData.Remove(this.listSerials.SelectedItem as WindowSerialList_Data);
                    // The rows after it move up one place, so a new row's Count + 1 stays unique.
                    for (int i = 0; i < this._serialsData.Count; i++) {
                        this._serialsData[i].Position = (uint)(i + 1);
                        this._serialsData[i].ForceUpdate();
                    }
                }
            } catch (System.Exception eXc) {
                System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        private void buttonRemoveAll_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (System.Windows.MessageBox.Show(StringProvider.GetString("GroupWrite_DeleteSelectedRecords") + "?"
                        , StringProvider.GetString("MessageBoxes_Confirmation"), System.Windows.MessageBoxButton.OKCancel
                        , System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
            {
                // Clearing leaves nothing to renumber; the next serial gets position 1.
                this._serialsData.Clear();
            }
        }

        private void checkUseBarCode_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this._useBarCode = true;
            this._timer.Interval = (this._useBarCode) ? this._barCodeInterval : this._manualInterval;
        }

        private void checkUseBarCode_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this._useBarCode = false;
            this._timer.Interval = (this._useBarCode) ? this._barCodeInterval : this._manualInterval;
        }

        private void textSerialNumber_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                // In bar-code mode Return is ignored and the timer alone takes the value.
                if (!this._useBarCode && e.Key == System.Windows.Input.Key.Return) {
                    this.GetSerial();
                }
            } catch (System.Exception eXc) {
                System.Windows.MessageBox.Show(eXc.Message, StringProvider.GetString("MessageBoxes_Exception"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }
    }
}

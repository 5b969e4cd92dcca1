/*
 * Holds one row of a serial list: a position and a serial number, their zero-padded text forms,
 * and the brush, font and visibility used to show them. The setters raise no change events.
 * Callers assign new values and then call ForceUpdate so that bindings reread the four number
 * properties. The constructor applies the default styling before it stores the numbers.
 */
using System.Windows;
using System.Windows.Media;

namespace TalreVel
{
   public class WindowSerialList_Data : System.ComponentModel.INotifyPropertyChanged
   {
      //Private value
      private uint _position;
      private uint _serial;
      //Public member
      public uint Position
      {
         get { return _position; }
         set { _position = value; }
      }
      public uint Serial
      {
         get { return _serial; }
         set { _serial = value; }
      }
      public string StrPosition
      {
         get 
         {             
            // Pads to at least three digits, so 7 becomes "007"; values above 999 print in full.
            return _position.ToString("D3");
         }
      }
      public string StrSerial
      {
         get 
         {
            // Pads to at least six digits, so 1234 becomes "001234".
            return _serial.ToString("D6");
         }
      }
      //Implets INotifyPropertyChanged
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Announces only the numeric and text properties; changes to the colour, font or visibility
      /// are never announced.
      /// </summary>
      public void ForceUpdate()
      {
         OnPropertyChanged("Position");
         OnPropertyChanged("StrPosition");
         OnPropertyChanged("Serial");
         OnPropertyChanged("StrSerial");
      }
      protected void OnPropertyChanged(string name)
      {
         // When nothing is subscribed, no event is raised.
         if( PropertyChanged != null )         
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
         
      }
      //---------------------------------------------------------
      public WindowSerialList_Data()
         : this(0, 0)
      { 
      }
      /// <summary>
      /// The parameterless constructor passes 0 and 0 here, giving "000" and "000000".
      /// </summary>
      public WindowSerialList_Data(uint position, uint serial)
      {
         //InitView
         InitView();
         _position = position;
         _serial = serial;
      }
      //Private value
      private Brush _color;
      private FontFamily _fontFamily;
      private double _fontSize;
      private FontStyle _fontStyle;
      private FontWeight _fontWeight;
      private Visibility _visibility;
      //Public member
      public Brush Color
      {
         get { return _color; }
         set { _color = value; }
      }
      public FontFamily FontFamily
      {
         get { return _fontFamily; }
         set { _fontFamily = value; }
      }
      public double FontSize
      {
         get { return _fontSize; }
         set { _fontSize = value; }
      }
      public FontStyle FontStyle
      {
         get { return _fontStyle; }
         set { _fontStyle = value; }
      }
      public FontWeight FontWeight
      {
         get { return _fontWeight; }
         set { _fontWeight = value; }
      }
      public Visibility Visibility
      {
         get { return _visibility; }
         set { _visibility = value; }
      }
      //Private member
      private void InitView()
      { 
         _color = Brushes.Black;
         // WPF reads this comma-separated list as fallbacks and uses the next family when an
         // earlier one is unavailable.
         _fontFamily = new FontFamily("Verdana, Arial, Times New Roman");         
         _fontSize = 11;
         _fontStyle = FontStyles.Normal;
         _fontWeight = FontWeights.Normal;
         _visibility = Visibility.Visible;
      }
   }
}

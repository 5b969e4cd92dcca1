/*
 * Holds one report entry, a title, a bitmap and a display width, for a view to bind to. The
 * setters raise no notifications. After changing values, call ForceUpdate to announce all three.
 * The parameterless constructor leaves the title and image null and the width at 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TalreVel
{
   public class WindowTestReportView_ReportData : System.ComponentModel.INotifyPropertyChanged
   {
      //Private Data
      private string _Title;
      private BitmapImage _ImageData;
      private double _imageWidth;

      //Constructure
      public WindowTestReportView_ReportData()
      { 
      }
      public WindowTestReportView_ReportData(string Title, BitmapImage ImageData, double imageWidth)
      {
         _Title = Title;
         _ImageData = ImageData;
         _imageWidth = imageWidth;
      }
      //Public Member
      public string Title
      {
         get { return _Title; }
         set { _Title = value; }
      }
      public BitmapImage ImageData
      {
         get { return _ImageData; }
         set { _ImageData = value; }
      }
      public double ImageWidth
      {
         get { return _imageWidth; }
         set { _imageWidth = value; }
      }
      //Implets INotifyPropertyChanged
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Raises one notification per property in turn, so a bound view rereads the whole entry at
      /// once.
      /// </summary>
      public void ForceUpdate()
      {
         OnPropertyChanged("Title");
         OnPropertyChanged("ImageData");
         OnPropertyChanged("ImageWidth");
      }
      protected void OnPropertyChanged(string name)
      {
         // When nothing is subscribed, no event is raised.
         if (PropertyChanged != null)
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));       
      }
   }
}

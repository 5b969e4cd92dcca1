/*
 * Shows one ImageViewer per added bitmap inside documentsContainer and keeps the same viewers in a
 * private list so they can be counted and released. AddDocument appends each new viewer to both
 * collections, and Clear empties both, so the list and the container stay in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TalreVel.Controls
{
   /// <summary>
   /// Interaction logic for ImageListViewer.xaml
   /// </summary>
   public partial class ImageListViewer : UserControl
   {
      private List<ImageViewer> _documents = new List<ImageViewer>();

      public ImageListViewer()
      {
         InitializeComponent();
         Clear();
      }

      internal void Clear()
      {
         for (int i = 0; i < _documents.Count; i++)
         {
            // Each viewer's bitmap is detached before the viewers are dropped from the list and
            // the container.
            _documents[i].BitmapImage = null;
         }
         _documents.Clear();
         documentsContainer.Children.Clear();
      }

      internal void AddDocument(BitmapImage image)
      {
         ImageViewer viewer = new ImageViewer();
         // A null image still adds an empty viewer, and that viewer is counted by GetDocumentCnt.
         if (image != null)
         {
            viewer.BitmapImage = image;            
         }
         _documents.Add(viewer);
         documentsContainer.Children.Add(viewer);
      }

      internal int  GetDocumentCnt()
      {
         return _documents.Count;
      } 
   }
}

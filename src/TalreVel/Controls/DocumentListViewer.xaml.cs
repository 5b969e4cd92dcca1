/*
 * Wraps each added panel in a DocumentViewer, puts it in documentsContainer, and scales every page
 * by one shared zoom factor. Both AddDocument and ChangeSize apply the stored factor, so pages
 * match whenever they were added.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Documents;

namespace TalreVel.Controls
{
    /// <summary>
    /// Interaction logic for DocumentListViewer.xaml
    /// </summary>
    public partial class DocumentListViewer : UserControl
    {
        List<DocumentViewer> _documents = new List<DocumentViewer>();
        double _zoomFactor = 1;

        public DocumentListViewer()
        {
            InitializeComponent();

            // NaN is WPF's Auto size, so the control sizes itself to its layout.
            this.Width = double.NaN;
            this.Height = double.NaN;
            Clear();
        }

        internal void Clear()
        {
            // Detaching each panel lets it be passed to AddDocument again, because a WPF element
            // can have only one parent.
            for (int i = 0; i < _documents.Count; i++)
                _documents[i].Container.Child = null;

            _documents.Clear();
            documentsContainer.Children.Clear();
        }

        internal void AddDocument(Panel doc)
        {
            DocumentViewer dv = new DocumentViewer { Container = { Child = doc }};        
            // A page added later shows at the zoom already chosen.
            dv.Container.LayoutTransform = new ScaleTransform(_zoomFactor, _zoomFactor);
            _documents.Add(dv);
            documentsContainer.Children.Add(dv);
        }

        internal int GetDocumentCnt() { return _documents.Count; }

        internal void ChangeSize(double k)
        {
            // Exact comparison: a repeated value skips rebuilding every transform.
            if (_zoomFactor == k)
                return;

            _zoomFactor = k;
            for (int i = 0; i < _documents.Count; i++)
            {
                // A layout transform also changes the measured size, so k = 1.5 makes each page
                // take 150% of its space.
                _documents[i].Container.LayoutTransform = new ScaleTransform(k, k);
            }
        }
    }

}

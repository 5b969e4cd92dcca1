using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CommonNamespace
{
    /// <summary>
    /// The pages of another paginator that lie in a range of page numbers (1-based, both ends
    /// included); the part of the range past the last page is left out.
    /// </summary>
    public class PageRangeDocumentPaginator : DocumentPaginator
    {
        private DocumentPaginator _paginator;
        private int _first;
        private int _count;

        public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
        {
            _paginator = paginator;
            _first = pageRange.PageFrom - 1;
            int last = System.Math.Min(pageRange.PageTo, paginator.PageCount) - 1;
            _count = System.Math.Max(0, last - _first + 1);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return _paginator.GetPage(_first + pageNumber);
        }

        public override bool IsPageCountValid { get { return true; } }

        public override int PageCount { get { return _count; } }

        public override Size PageSize
        {
            get { return _paginator.PageSize; }
            set { _paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source { get { return _paginator.Source; } }
    }
}

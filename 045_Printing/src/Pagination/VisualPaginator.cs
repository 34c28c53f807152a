/*
 * Presents a ready-made list of visuals as a DocumentPaginator, one page per visual. PageCount is
 * the list length and always reported valid. Every page uses the size the caller set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pagination {
    internal class VisualPaginator : DocumentPaginator {
        private Size pageSize;
        private List<Visual> visuals;
        public VisualPaginator(List<Visual> list) { visuals = list;
        }
        public override bool IsPageCountValid { get { return true; } }
        public override int PageCount { get { return visuals.Count; } }
        public override Size PageSize { get { return pageSize; }
            set { pageSize = value; }
        }
        public override IDocumentPaginatorSource Source { get { return null; } }
        /// <summary>
        /// pageNumber indexes the list directly from zero. The page size is used for the page and
        /// both of its boxes.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber) { return new DocumentPage(visuals[pageNumber], pageSize, new Rect(pageSize), new Rect(pageSize)); }

    }
}

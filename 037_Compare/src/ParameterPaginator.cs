/*
 * Splits a parameter list into printable pages for WPF's DocumentPaginator. Setting PageSize,
 * including in the constructor, recomputes rows per page through PageElement.RowsPerPage.
 * PageCount and GetPage both derive from that value and from the list count fixed at construction.
 * Each page is a PageElement drawing its own slice of the shared list.
 */
using Compare.ViewModel;
using Core.Lib.Extensions;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Compare
{
    public class ParameterPaginator : DocumentPaginator
    {
        private Size _pageSize;
        private int _parameterCount;
        private int _rowsPerPage;
        private string _driveA;
        private string _driveB;
        private List<CompareParameter> parameterList;
        public ParameterPaginator(List<CompareParameter> parameters, Size pageSize, string driveA, string driveB)
        {
            _parameterCount = parameters.Count;
            // Goes through the property so the setter fills _rowsPerPage before any page is
            // requested.
            PageSize = pageSize;
            parameterList = parameters;
            _driveB = driveB;
            _driveA = driveA;
        }

        public override bool IsPageCountValid => true;

        public override int PageCount
        {
            get
            {
                // Rounds up so a partial last page still counts: 100 parameters at 46 rows give 3
                // pages.
                return (int)Math.Ceiling((double)_parameterCount / _rowsPerPage);
            }
        }

        public override Size PageSize
        {
            get => _pageSize;
            set
            {
                _pageSize = value;
                _rowsPerPage = PageElement.RowsPerPage(this.PageSize.Height);
            }
        }

        public override IDocumentPaginatorSource Source => null;

        public override DocumentPage GetPage(int pageNumber)
        {
            int currentRow = _rowsPerPage * pageNumber;
            // The last page gets only the rows that remain: with 100 parameters at 46 rows, page 2
            // starts at row 92 with min(46, 8) = 8 rows.
            PageElement pageElement = new PageElement(currentRow, Math.Min(_rowsPerPage, _parameterCount - currentRow), parameterList, _driveA, _driveB);

            pageElement.Width = this.PageSize.Width;
            pageElement.Height = this.PageSize.Height;

            // Lays the element out at the full page size before it is wrapped in a DocumentPage.
            pageElement.Measure(this.PageSize);
            pageElement.Arrange(new Rect(new Point(0, 0), this.PageSize));

            return new DocumentPage(pageElement);
        }
    }
}

/*
 * A collection view contract for paging, sorting by a member path, and selecting all items. Page
 * position is exposed both as settable properties and as move methods.
 */
using System.Windows;
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System.ComponentModel;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    /**************************************************************/
    //Pagination interfaces
    /**************************************************************/
    public interface IPagingCollectionView
    {
        /// <summary>
        /// A null direction is allowed by the signature, matching the unsorted step of
        /// CycleSortDirection.
        /// </summary>
        void Sort(string sortMemberPath, ListSortDirection? direction);
        int Count { get; }
        int TotalItemCount { get;  }
        int CurrentPage { get;  set; }
        int ItemsPerPage { get;  set; }
        int PageCount { get;  }
        int PageItemEndIndex { get; }
        int PageItemStartIndex { get;  }
        void MoveToNextPage();
        void MoveToPreviousPage();
        void MoveToPage(int page);
        void SelectAll(bool status);
        /// <summary>
        /// Nullable result, so implementations can report a third state besides all or none.
        /// </summary>
        bool? SelectStatus();
    }
}

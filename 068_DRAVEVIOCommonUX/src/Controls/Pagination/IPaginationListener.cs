/*
 * A listener contract with one parameterless callback, PaginationChanged.
 */
namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public interface IPaginationListener
    {
        void PaginationChanged();
    }
}

/*
 * Event data naming the view model that asks to be closed. It is fixed at construction and
 * read-only.
 */
using Core.Lib.Interface;

namespace Core.Lib.ViewModel.Events
{
    public class ViewModelCloseRequestEventArgs : System.EventArgs
    {
        private readonly IViewModel _viewModel;

        public ViewModelCloseRequestEventArgs(IViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public IViewModel ViewModel => _viewModel;
    }
}

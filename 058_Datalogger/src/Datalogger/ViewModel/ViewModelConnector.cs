using Core.Lib.Interface;

namespace Datalogger.ViewModel
{
    /// <summary>
    /// Joins a view to its view model (stood nowhere; written from DataloggerViewModel's call): the
    /// view model becomes the view's data context, which the view's handlers read.
    /// </summary>
    public static class ViewModelConnector
    {
        public static void WireViewWithViewModel(IView view, object viewModel)
        {
            view.DataContext = viewModel;
        }
    }
}

namespace Dravevio.NextGenAP.Core.Interfaces
{
    /// <summary>
    /// A dialog found by ViewDialogFactory for a view model type.
    /// </summary>
    public interface IDialogWindow
    {
        bool? ShowDialog<TViewModel>(TViewModel dataContext) where TViewModel : class;

        bool? ShowDialog<TViewModel>(TViewModel dataContext, double centerx, double centery) where TViewModel : class;

        void Show<TViewModel>(TViewModel dataContext) where TViewModel : class;

        void Close();
    }
}

/*
 * Lets navigation code get or set the data context of the view.
 */
namespace Core.Lib.Interface {
    public interface IDriveNavigationView {
        #region Properties

        object DataContext { get; set; }

        #endregion Properties
    }
}

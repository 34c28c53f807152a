/*
 * Starts printing from invoke arguments and returns a bool.
 */
namespace Core.Lib.Interface {
    public interface IPrintModule {
        #region Methods and Operators

        bool LaunchPrint(PrintingInvokeArgs args);

        #endregion Methods and Operators
    }
}

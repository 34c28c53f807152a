/*
 * Hands out open-file dialog views through an overridable factory method, so code that depends on
 * the factory interface gets a new OpenFileDialogView from each Create call.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Views;
using DRAVEVIO.DriveStartup.Controls.Views;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// The factory for <see cref="IOpenFileDialogView"/>.
    /// </summary>
    public class OpenFielDialogViewFactory : IOpenFileDialogViewFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IOpenFileDialogView"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual IOpenFileDialogView Create()
        {
            // Declares a non-null result as a Code Contracts postcondition, which overrides must
            // also keep.
            Contract.Ensures(Contract.Result<IOpenFileDialogView>() != null);

            // Each call builds a separate view, so callers never share one dialog instance.
            return new OpenFileDialogView();
        }
    }
}

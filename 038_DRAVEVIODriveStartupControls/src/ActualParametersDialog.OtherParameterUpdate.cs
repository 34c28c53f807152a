/*
 * Refreshes the actual-parameters grid from the drive on a background task.
 * UpdateParametersInATask does nothing while the connectivity service is reloading parameters.
 * Otherwise it reads values through GetParametersByUpdatingMemory and carries the online flag over
 * from rows already shown. It then calls InvalidateParametersList and marshals back to the UI
 * thread to rebuild ParametersView in sorted order. Cancellation is checked between stages, and
 * the cursor is reset in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        #region IActualParametersDialogView Implementation

        public void UpdateParametersInATask(string updateParametersName, CancellationToken cancellationToken)
        {
            //If the drive is reloading the parameters, do not try to read the parameters. The CAA will throw once in that state.
            if (_deviceConnectivityService.IsReloadingParameters)
                return;

            // Passing the token to StartNew only stops a task that has not started yet; once the
            // task is running, the explicit IsCancellationRequested checks are what end it early.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    Cursor.Current = Cursors.WaitCursor;
                    var parametersValues = GetParametersByUpdatingMemory(updateParametersName, cancellationToken);
                    var parsNeedUpdate =
                            ParametersView.Where(x => x.IsOnline)
                            .Select(x => x.Address)
                            .ToList();
                    foreach (var item in parametersValues)
                    {
                        // Addresses are matched by their ToString text, so separate address
                        // objects with equal text count as the same parameter. For example, a row
                        // shown online at some address marks the freshly read item at that address
                        // online as well.
                        if (parsNeedUpdate.Any(addr => addr.ToString() == item.Address.ToString()))
                        {
                            item.IsOnline = true;
                        }
                    }

                    if (cancellationToken.IsCancellationRequested)
                        return;

                    InvalidateParametersList(parametersValues.ToArray());
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    // Checked before Invoke so a closed dialog is not marshalled into; the
                    // delegate checks again because disposal can happen in between.
                    if (ParametersGrid.IsDisposed)
                    {
                        return;
                    }

                    Invoke((MethodInvoker)(() =>
                    {
                        if (ParametersGrid.IsDisposed)
                        {
                            return;
                        }

                        ParametersGrid.SuspendLayout();

                        // New rows are ordered with pinned rows first, then online rows, then by
                        // Parameter ascending.
                        ParametersView.Clear();
                        //Need to check again here, as there is a change that control is disposed beween above check and below line.
                        ParametersView.AddRange(
                            parametersValues
                            .OrderByDescending(x => x.IsPinned)
                            .ThenByDescending(x => x.IsOnline)
                            .ThenBy(x => x.Parameter)
                        );

                        if (ParametersGrid.IsDisposed)
                        {
                            return;
                        }

                        ParametersGrid.ResumeLayout();
                    }));
                }
                finally
                {
                    // Runs on every early return and on exceptions, so the wait cursor set above
                    // is always reset.
                    Cursor.Current = Cursors.Default;
                }
            }, cancellationToken);
        }

        #endregion
    }
}

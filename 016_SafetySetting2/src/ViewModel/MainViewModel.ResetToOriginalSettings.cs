/*
 * Reads a drive's safety files over the OPC server client and saves Parameter.xml and Key.xml into
 * a backup folder. It also feeds PAR_FS and the matrix data to the safety functions manager, then
 * validates the saved files. CalculateLansaraState uses the watched parameters and the LANSARA
 * functions to decide which parameters are hidden, then rebuilds VisibleParameters from
 * Parameters. The rest of the partial class holds thin command wrappers that run handlers through
 * RunCommandAsync or RunIfRwgEnabled, helpers for tile events and filtering, and copying of sanity
 * errors from the checker. ResetDriveToOriginalSettings reports the failures it checks as a
 * returned message.
 */
namespace SafetySetting2.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Core.Lib;
using Core.Lib.Interface;
using Interfaces;
using Managers;
using Unity;
using Models;
using View;

/// <summary>
///     Model containing all Parameters of the Safety module
/// </summary>
internal partial class MainViewModel : ISafetySettingsViewModel
{
    /// <summary>
    ///     Reads the parameter and key files from the drive, stores them in the backup folder, passes the lansara data to the
    ///     safety functions manager and checks the read data.
    /// </summary>
    /// <param name="backupFile">the backup path the files of this drive are stored to</param>
    /// <returns>an empty string on success, otherwise the error message</returns>
    private string ResetDriveToOriginalSettings(string backupFile)
    {
        // ReadFile is called on the concrete OPC server wrapper, so a client of any other type
        // ends the reset before anything is read or written.
        if (_uctlClient is not Core.Modules.OpcServer.Wrapper.OpcServer uctlClientWrapper)
        {
            return "CommErr";
        }

        // A busy drive stops the reset before any file transfer, so no backup files are created in
        // that case.
        if (_currentUiDrive.IsBusy)
        {
            return _localizationProvider.GetTranslation("DriveBusy");
        }

        // backupFile itself is checked, because the files are created inside it.
        if (!Directory.Exists(backupFile))
        {
            var pathError = _localizationProvider.GetTranslation("PathNotFound");
            // Produces for example "<translated PathNotFound>: C:\Backup\Drive1", so the user sees
            // which folder was missing.
            return string.Format("{0}: {1}", pathError, backupFile);
        }

        byte[] backup = null;

        // ReadFile returns its data through the out buffer, and a null buffer counts as a
        // communication error. The response message is checked separately afterwards.
        uctlClientWrapper.ReadFile(Channel, Node, "Parameter", "PAR_MD", out backup);

        if (backup == null)
        {
            return _localizationProvider.GetTranslation("CommErr");
        }

        // When this check returns false, the method returns before Parameter.xml is written, so
        // that file is only created after a transfer whose check passed.
        if (!CheckResponseMessage(SapMsg.SAP_TUCSO_FILE_TRANS_OK, SapMsg.SAP_TUCSO_FILE_TRANS_OK))
        {
            return _localizationProvider.GetTranslation("FileTransErr");
        }

        // Each byte of the parameter data is bit-inverted in place before saving; for example 0x3C
        // becomes 0xC3. The key data read next is saved without this step.
        for (var i = 0; i < backup.Length; i++)
        {
            backup[i] = (byte)(backup[i] ^ 0xFF);
        }

        // File.Create overwrites any existing Parameter.xml in the folder, and the using block
        // closes the writer before the key file is read.
        using (var bw = new BinaryWriter(File.Create($"{backupFile}/Parameter.xml")))
        {
            foreach (var b in backup)
            {
                bw.Write(b);
            }
        }

        // The same buffer variable is reused, so the parameter bytes are no longer referenced
        // after this call.
        uctlClientWrapper.ReadFile(Channel, Node, "Parameter", "PAR_MD_KEY", out backup);

        if (backup == null)
        {
            return _localizationProvider.GetTranslation("CommErr");
        }

        if (!CheckResponseMessage(SapMsg.SAP_TUCSO_FILE_TRANS_OK, SapMsg.SAP_TUCSO_FILE_TRANS_OK))
        {
            return _localizationProvider.GetTranslation("FileTransErr");
        }

        using (var bw2 = new BinaryWriter(File.Create($"{backupFile}/Key.xml")))
        {
            foreach (var b in backup)
            {
                bw2.Write(b);
            }
        }

        byte[] backup3 = null;

        // The matrix is read with an empty folder name. A null buffer stops the reset before
        // PAR_FS is read.
        uctlClientWrapper.ReadFile(Channel, Node, "", "DS402HR_MATRIX", out backup3);

        if (backup3 == null)
        {
            return _localizationProvider.GetTranslation("CommErr");
        }

        byte[] backup2 = null;

        uctlClientWrapper.ReadFile(Channel, Node, "Parameter", "PAR_FS", out backup2);

        if (backup2 == null)
        {
            return _localizationProvider.GetTranslation("CommErr");
        }

        if (!CheckResponseMessage(SapMsg.SAP_TUCSO_FILE_TRANS_OK, SapMsg.SAP_TUCSO_FILE_TRANS_OK))
        {
            return _localizationProvider.GetTranslation("FileTransErr");
        }

        // The LANSARA calculation needs both PAR_FS and the matrix, so it runs only after both reads
        // have succeeded.
        _safetyFunctionsManager.WriteLansaraCalculation(backup2, backup3);

        // PAR_SN is read into the shared buffer and handed to the checker. A failed conversion is
        // only logged and does not end the reset.
        uctlClientWrapper.ReadFile(Channel, Node, "Parameter", "PAR_SN", out backup);

        CheckResponseMessage(SapMsg.SAP_TUCSO_FILE_TRANS_OK, SapMsg.SAP_TUCSO_FILE_TRANS_OK);

        if (!_checker.TryConvert(backup))
        {
            _logger.Error("Conversion of Data failed");
        }


        // Validation runs on the files just written, so it sees the inverted parameter bytes and
        // the raw key bytes. Any exception's message becomes the return value.
        try
        {
            ValidateParameterFile($"{backupFile}/Parameter.xml");
            ValidateKeyFile($"{backupFile}/Key.xml");
        }
        catch (Exception e)
        {
            return e.Message;
        }


        // An empty string tells the caller the reset succeeded.
        return string.Empty;
    }

    /// <summary>
    ///     <see cref="OnSafetySettingsFocusLoss" />
    /// </summary>
    private void OnSafetySettingsFocusLossAsync(object obj)
    {
        // Each wrapper below passes its command argument unchanged to the named handler, through
        // RunCommandAsync for execution or through RunIfRwgEnabled for the can-execute check.
        RunCommandAsync(obj, OnSafetySettingsFocusLoss);
    }

    /// <summary>
    ///     <see cref="CanCheckSafeState" />
    /// </summary>
    private bool CanCheckSafeStateAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanCheckSafeState);
    }

    /// <summary>
    ///     <see cref="OnReadSafetySettings" />
    /// </summary>
    private void OnReadSafetySettingsAsync(object obj)
    {
        RunCommandAsync(obj, OnReadSafetySettings);
    }

    /// <summary>
    ///     <see cref="CanReadSafetySettings" />
    /// </summary>
    private bool CanReadSafetySettingsAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanReadSafetySettings);
    }

    /// <summary>
    ///     <see cref="OnResetPassword" />
    /// </summary>
    private void OnResetPasswordAsync(object obj)
    {
        RunCommandAsync(obj, OnResetPassword);
    }

    /// <summary>
    ///     <see cref="CanResetPassword" />
    /// </summary>
    private bool CanResetPasswordAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanResetPassword);
    }

    private void OnWriteSanityAsync(object obj)
    {
        RunCommandAsync(obj, OnWriteSanity);
    }

    private bool CanWriteSanityAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanWriteSanity);
    }

    private void OnSaveBackupAsync(object obj)
    {
        RunCommandAsync(obj, OnSaveBackup);
    }

    private bool CanSaveBackupAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanSaveBackup);
    }

    /// <summary>
    ///     <see cref="OnRequestSafetyPassword" />
    /// </summary>
    private void OnRequestSafetyPasswordAsync(object obj)
    {
        RunCommandAsync(obj, OnRequestSafetyPassword);
    }

    /// <summary>
    ///     <see cref="CanRequestSafetyPassword" />
    /// </summary>
    private bool CanRequestSafetyPasswordAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanRequestSafetyPassword);
    }

    /// <summary>
    ///     <see cref="OnChangePasswordCommandAsync" />
    /// </summary>
    private void OnChangePasswordCommand(object obj)
    {
        // Here the name without the Async suffix is the wrapper, and OnChangePasswordCommandAsync
        // is the handler it runs.
        RunCommandAsync(obj, OnChangePasswordCommandAsync);
    }

    /// <summary>
    ///     <see cref="CanChangePasswordCommand" />
    /// </summary>
    private bool CanChangePasswordCommandAsync(object obj)
    {
        return RunIfRwgEnabled(obj, CanChangePasswordCommand);
    }

    private object OnDisposing()
    {
        // Always returns null after disposing, so callers get no result object.
        Dispose();
        return null;
    }

    /// <summary>
    ///     Recalculates the lansara-states and resets the visibility of the parameters
    /// </summary>
    private void CalculateLansaraState()
    {
        // Every parameter is made visible first, so the hiding below starts fresh and nothing
        // stays hidden from an earlier run.
        foreach (var parameter in Parameters)
        {
            parameter.MemberVisibility = true;
        }

        foreach (var parameter in Parameters)
        {
            // Time parameters are always hidden and skip the LANSARA matching.
            if (IsTimeParameter(parameter))
            {
                parameter.MemberVisibility = false;
                continue;
            }

            // sp becomes the current parameter when any watched parameter has the same group and
            // index. Otherwise sp stays null and the parameter keeps the visibility set above.
            SafetyParameter? sp = null;

            foreach (var param in _safetyFunctionsManager.ParametersToWatch)
            {
                if (param.Group != parameter.AxisGroup)
                {
                    continue;
                }

                if (param.Index != parameter.SubParameter)
                {
                    continue;
                }

                sp = parameter;
                break;
            }

            if (sp != null)
            {
                // A matched watched parameter is itself hidden, and its value then selects the
                // safety function.
                sp.MemberVisibility = false;

                SafetyFunction? sf = null;
                uint axisSafetyLansaraType = 0;
                // The common drive FSO functions are searched first. A candidate must match the
                // group and index of its first parameter, and its DataType must equal the
                // parameter value; for example, value 3 matches only DataType 3. A value that
                // cannot be converted to uint skips that candidate.
                foreach (var fgFunc in _safetyFunctionsManager.CommonDriveFSOSafetyFuncs)
                {
                    if (fgFunc.GetParameters().First().Group != sp.AxisGroup)
                    {
                        continue;
                    }

                    if (fgFunc.GetParameters().First().Index != sp.SubParameter)
                    {
                        continue;
                    }

                    try
                    {
                        axisSafetyLansaraType = sp.Value.ConvertingToUint();
                    }
                    catch
                    {
                        continue;
                    }

                    if (axisSafetyLansaraType != fgFunc.DataType)
                    {
                        continue;
                    }

                    sf = fgFunc;
                    break;
                }

                // The FSO functions are searched with the same rules only when no common function
                // matched.
                if (sf == null)
                {
                    foreach (var fso in _safetyFunctionsManager.FsoSafetyFuncs)
                    {
                        if (fso.GetParameters().First().Group != sp.AxisGroup)
                        {
                            continue;
                        }

                        if (fso.GetParameters().First().Index != sp.SubParameter)
                        {
                            continue;
                        }

                        try
                        {
                            axisSafetyLansaraType = sp.Value.ConvertingToUint();
                        }
                        catch
                        {
                            continue;
                        }

                        if (axisSafetyLansaraType != fso.DataType)
                        {
                            continue;
                        }

                        sf = fso;
                        break;
                    }
                }

                if (sf != null)
                {
                    // A value of 0 keeps the function's parameters visible. Any other value hides
                    // them and resets their LANSARA-type parameters to the defaults.
                    var isPasswordParameter = true;

                    if (sp.Value != 0)
                    {
                        isPasswordParameter = false;
                    }

                    foreach (var ind in sf.GetParameters())
                    {
                        try
                        {
                            // Only the first entry in Parameters with this group and index is
                            // changed, because of the break. An exception for one function
                            // parameter is logged and the loop moves on to the next.
                            foreach (var param in Parameters
                                         .Where(p => p.SubParameter == ind.Index && p.AxisGroup == ind.Group))
                            {
                                param.MemberVisibility = isPasswordParameter;
                                if (!isPasswordParameter && param.DataType.IsLansaraType())
                                {
                                    param.Value = param.DefaultValue; //reset lansara values
                                }

                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Error($"Failed {e.Message}");
                        }
                    }
                }
            }
        }

        // VisibleParameters is rebuilt from nothing and gets every parameter that is not a
        // sub-parameter, whatever its MemberVisibility.
        VisibleParameters.Clear();
        foreach (var param in Parameters)
        {
            if (param.IsSubParameter)
            {
                continue; // do not show sub-parameters
            }

            VisibleParameters.Add(param);
        }

        // The LED update receives the full Parameters list, not only the visible entries.
        UpdateSafetyLed(Parameters);
    }

    private void OnApplyFilterCommand(FilterViewModel filter)
    {
        // The false/true flag is the only difference between the normal and base filter commands.
        OnApplyFilter(filter, false);
    }

    private void OnApplyBaseFilterCommand(FilterViewModel filter)
    {
        OnApplyFilter(filter, true);
    }

    /// <summary>
    ///     each determined view need to be enabled to show projection based on the filter
    /// </summary>
    private void UpdateViewEnabler()
    {
        // Does nothing until tiles exist.
        if (tiles == null)
        {
            return;
        }

        // Every tile is disabled first, then each tile updates itself and the filter step runs, so
        // enabling always starts from all tiles off.
        SetTilesEnabled(tiles, false);
        tiles.ToList().ForEach(vm => vm.UpdateViewEnabler());
        UpdateViewEnablerOnFilterChange(tiles);
    }

    private void SubscribeTile(TileViewModel tile)
    {
        // Each SubscribeTile needs a matching UnsubscribeTile. Subscribing a tile twice makes each
        // handler run twice per event.
        tile.PropertyChanged += OnTilePropertyChanged;
        tile.ViewVisibilityChanged += UpdateViewTypeSelector;
    }

    private void UnsubscribeTile(TileViewModel tile)
    {
        tile.PropertyChanged -= OnTilePropertyChanged;
        tile.ViewVisibilityChanged -= UpdateViewTypeSelector;
    }

    private void FilterTile(TileViewModel tile)
    {
        // A null tile is ignored.
        tile?.Filter(Filter);
    }

    /// <summary>
    ///     see also <see cref="UpdateViewEnablerCore" />
    /// </summary>
    private void OnUpdateViewEnablerOnViewActivated()
    {
        UpdateViewEnablerCore();
    }

    /// <summary>
    ///     Overloaded Method that clears errors and adds then on sanity error
    ///     event
    /// </summary>
    private void AddErrorToDetailedViews()
    {
        // Without a view, the previous error list is left unchanged.
        if (_view is null)
        {
            return;
        }

        _sanityErrors.Clear();

        // Errors are copied one by one by index, so a failing Add is logged and the remaining
        // errors are still copied.
        for (var i = 0; i < _checker.SanityErrors.Count; i++)
        {
            try
            {
                _sanityErrors.Add(_checker.SanityErrors[i]);
            }
            catch (Exception e)
            {
                _logger.Error("Error is occurred while adding Sanity errors.");
            }
        }
    }

    private bool ExecuteSafetyFileVerify()
    {
        // Passes this view model to the manager and returns the manager's result unchanged.
        return _safetySettingManager.VerifySafetyFile(this);
    }

    private void InitializeTiles()
    {
        // Existing tiles are cleared before the factory builds new ones for this view model. The
        // filter is then reset to All, so the new tiles start under that filter.
        ClearTiles();
        Tiles = new ObservableCollection<TileViewModel>(_tileViewModelFactory.Create(this));
        Filter = TileFilterTypes.All;
    }
}

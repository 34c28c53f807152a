/*
 * Provides an abstract property-grid editor for a bit-mask value of trigger settings, edited in a
 * dialog. EditValue only opens the dialog when the edited instance is a TriggerSettingsViewModel;
 * any other instance goes to the base editor. It gathers bit labels from the drive parameter
 * matching the model's variable definition, and seeds the dialog with the value from the
 * subclass's GetValue. On OK, it returns the dialog value passed through HexConverter.ToHex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Converters;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// <see cref="UITypeEditor"/> <br/>
    /// Base class for edits which contain bits
    /// </summary>
    public abstract class BitsTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Gets the current bits value of the given trigger settings.
        /// </summary>
        /// <param name="model">The trigger settings.</param>
        /// <returns>The bits value.</returns>
        protected abstract uint GetValue(TriggerSettingsViewModel model);

        /// <summary>
        /// <see cref="UITypeEditor.EditValue(ITypeDescriptorContext, IServiceProvider, object)"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Declared outside the try so the finally block can dispose it; it stays null if the
            // method returns before the dialog is built.
            BitsForm form = null;
            try
            {
                List<string> bitNames;
                if (context?.Instance is TriggerSettingsViewModel model)
                {
                    bitNames = new List<string>();

                    // The chain goes from model to board, drive, parameter source and parameter
                    // view model. If any link is null or of another type, the list stays empty and
                    // the dialog shows no names.
                    if (model.VariableDefinition != null &&
                        model.Parent?.Board?.Drive is global::Core.Lib.Interface.IDeviceDrive drive &&
                        drive.GetParameterSource() is global::Core.Lib.Interface.IDriveParameterSource source &&
                        source.GetParameterViewModel(
                            model.VariableDefinition.Group,
                            model.VariableDefinition.Index) is ParameterViewModel paramviewModel &&
                        paramviewModel.Parameter is global::Core.Lib.Interface.IDriveParameter parameter)
                    {
                        // Copies the names so the dialog gets its own list.
                        bitNames = new List<string>(parameter.BitNames);
                    }
                }
                else
                {
                    return base.EditValue(context, provider, value);
                }

                form = new BitsForm(
                    model.Parent
                    ?.Parent
                    ?.LoggerManager as DRAVEVIO.DriveStartup.Utils.IDSLoggerManager);
                form.Value = GetValue(model);
                form.UpdateBitNames(bitNames);

                // If the dialog is not confirmed with OK, the base editor's result is returned
                // instead of the dialog value.
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The property receives what HexConverter.ToHex produces, not the raw uint
                    // from the dialog.
                    return HexConverter.ToHex(form.Value);
                }

                return base.EditValue(context, provider, value);
            }
            finally
            {
                form?.Dispose();
            }
        }
    }
}

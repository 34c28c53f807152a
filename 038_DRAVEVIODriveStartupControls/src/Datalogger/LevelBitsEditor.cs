/*
 * Type editor for a trigger's level value. It offers the modal bits dialog only when the view
 * model reports level hex as browsable, and it gives the base editor the Level value as an
 * unsigned number.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.DataLogger;


namespace DRAVEVIO.DriveStartup.Controls.Datalogger
{
    public class LevelBitsEditor : BitsTypeEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Contexts without a TriggerSettingsViewModel instance defer to the base editor's
            // style.
            if (!(context?.Instance is TriggerSettingsViewModel model))
            {
                return base.GetEditStyle(context);
            }

            return !model.IsLevelHexadecimalBrowseable() ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override uint GetValue(TriggerSettingsViewModel model)
        {
            // A null model yields 0.
            return (uint) (model?.Level ?? 0);
        }
    }
}

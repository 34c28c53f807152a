using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// Editor to a specific time level.
    /// </summary>
    public class TimeLevelEditor : ListBoxEditor
    {
        /// <summary>
        /// <see cref="ListBoxEditor.ListInitialization(ITypeDescriptorContext, IServiceProvider, object, ListBox)"/><br/>
        /// Fills the list with all available time levels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            base.ListInitialization(context, provider, value, list);

            // The list stays empty when the instance is not trigger settings or has no properties;
            // the base still runs first.
            if (context?.Instance is TriggerSettingsViewModel model && model.Properties != null)
            {
                list.DisplayMember = "DisplayName";

                for (var i = 0; i < model.Properties.AvailableTimeLevels.Count; i++)
                {
                    var enumValue = new EnumValue(i.ToString(), model.Properties.AvailableTimeLevels[i].ToString());
                    var index = list.Items.Add(enumValue);
                    // The stored value is the list position as text, so a time level matches the
                    // item whose index equals the current value; for example, a value of 2 selects
                    // the third entry.
                    if (value != null && enumValue.Value == value.ToString())
                    {
                        list.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="ListBoxEditor.ProcessAndReturnValue(ITypeDescriptorContext, IServiceProvider, object, ListBox)"/><br/>
        /// Returns as value the unsigned int val of the selected time level. If no time level is selected
        /// it returns the value
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ProcessAndReturnValue(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            // A missing selection or an unparsable item keeps the previous value unchanged.
            if (list.SelectedItem is EnumValue enumValue
                && uint.TryParse(enumValue.Value, out var val))
            {
                // Returns a uint index into AvailableTimeLevels, not the time level's display
                // text.
                return val;
            }

            return value;
        }
    }
}

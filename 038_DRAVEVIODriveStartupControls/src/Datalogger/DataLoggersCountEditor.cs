/*
 * Lets a property grid choose a data logger by its position among the entries of the parent
 * DataLoggerViewModel of the edited DataLoggerSettingsViewModel. Each entry pairs a zero-based
 * ushort index with a label numbered from one, and the chosen index is what the editor returns.
 */
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    public class DataLoggersCountEditor : ListBoxEditor
    {
        protected override void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            base.ListInitialization(context, provider, value, list);
            list.DisplayMember = nameof(Tuple<ushort, string>.Item2);
            DataLoggerViewModel firstAvailableViewModel = (context?.Instance as DataLoggerSettingsViewModel)?.Parent;
            if (firstAvailableViewModel == null)
                return;

            for (int i = 0; i < firstAvailableViewModel.Count(); i++)
            {
                // With three loggers the items are (0, label 1), (1, label 2) and (2, label 3);
                // the empty string and i+1 fill the format's first two arguments.
                Tuple<ushort, string> item = new Tuple<ushort, string>((ushort)i, string.Format(Texts.Button_N_s, "", (i+1)));
                int index = list.Items.Add(item);
                if (value == null)
                    continue;

                // Comparing as text lets an int or a ushort with the same number select the entry.
                if (item.Item1.ToString() == value.ToString())
                    list.SelectedIndex = index;
            }
        }

        protected override object ProcessAndReturnValue(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            if (list.SelectedItem is Tuple<ushort, string> selectedItem)
            {
                // The result is the boxed ushort index.
                return selectedItem.Item1;
            }

            return value;
        }
    }
}

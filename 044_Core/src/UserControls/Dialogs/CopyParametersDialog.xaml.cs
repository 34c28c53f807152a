/*
 * Adds the given names to a combo box, preselects the first, and returns the selected item's text
 * when asked.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Core.UserControls.Dialogs
{
    public partial class CopyParametersDialog : ModalDialogControl
    {
        public void AddSelections(List<string> macros)
        {
            foreach (var m in macros)
            {
                comboTarget.Items.Add(m);
            }

            // The first name added becomes the default that GetSelection returns if the user picks
            // nothing else.
            comboTarget.SelectedIndex = 0;
        }

        public string GetSelection()
        {
            return comboTarget.SelectedItem.ToString();
        }
    }
}

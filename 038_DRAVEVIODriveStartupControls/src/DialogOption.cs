/*
 * Pairs a caption with a Windows Forms DialogResult and an optional Action, so each dialog choice
 * carries its label, outcome and callback together.
 */
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class DialogOption
    {
        public virtual string DisplayString { get; private set; }
        public virtual DialogResult DialogResult { get; set; }
        public virtual Action Action { get; set; }

        /// <summary>
        /// Chains to the two-argument constructor, so text alone yields DialogResult.None and
        /// leaves Action null.
        /// </summary>
        public DialogOption(string displayString) : this(displayString, DialogResult.None)
        {
        }

        public DialogOption(string displayString, DialogResult dialogResult)
        {
            DisplayString = displayString;
            DialogResult = dialogResult;
        }
    }
}

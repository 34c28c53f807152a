/*
 * Bundles the label of one dialog choice with the DialogResult it stands for and a callback that
 * returns a bool.
 */
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Handlers
{
    /// <summary>
    /// Dialog options strategy pattern
    /// </summary>
    public struct ConnectionValidationErrorDialogOptions
    {
        /// <summary>
        /// Chains to the default constructor so the struct's auto-property backing fields count as
        /// assigned before the setters below run.
        /// </summary>
        public ConnectionValidationErrorDialogOptions(string optionText, DialogResult result, Func<bool> callback)
            : this()
        {
            OptionText = optionText;
            Result = result;
            Callback = callback;
        }
        
        #region Properties

        public Func<bool> Callback { get; set; }

        public string OptionText { get; set; }

        public DialogResult Result { get; set; }

        #endregion
    }
}

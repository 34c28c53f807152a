namespace DCS880_Assistant.ViewModel
{
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// Contains the <see cref="DelegateCommand"/> for each button on the subdialog bottom navigation strip.
    /// </summary>
    public struct SubdialogNavigationCommands
    {
        /// <summary>
        /// Gets or sets the command that is invoked when the user presses the [Cancel] button.
        /// </summary>
        public DelegateCommand Cancel { get; set; }

        /// <summary>
        /// Gets or sets the command that is invoked when the user presses the [OK] button.
        /// </summary>
        public DelegateCommand OK { get; set; }

        /// <summary>
        /// Gets or sets the command that is invoked when the user presses the [Reset fault] button.
        /// </summary>
        public DelegateCommand ResetFault { get; set; }

        /// <summary>
        /// Gets or sets the command that is invoked when the user presses the [Help] button.
        /// </summary>
        public DelegateCommand ShowHelp { get; set; }
    }
}

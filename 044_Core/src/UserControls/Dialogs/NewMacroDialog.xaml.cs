// ReSharper disable InconsistentNaming
#nullable disable
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for NewMacroDialog.xaml
    /// </summary>
    public partial class NewMacroDialog
    {
        /// <summary>
        /// Kept so the Loaded handler can check the collection again; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly ICollection<IUserParameterSet> _usersets;
        /// <summary>
        /// Handlers receive the creation settings and can set IsError to keep the dialog open.
        /// </summary>
        internal event Action<MacroCreateEventParams> OnOk;

        public NewMacroDialog()
        {
            InitializeComponent();
            // Bindings resolve against this dialog's own properties, such as MacroName.
            DataContext = this;
            RadioCopyFromParameterbtn.IsChecked = true;
            RadioCopyFromMacrobtn.IsEnabled = false;
            Title = InstanceContainer.Localization.GetTranslation("CreateMacro");
        }

        public NewMacroDialog(Window owner, ICollection<IUserParameterSet> usersets)
        {
            InitializeComponent();
            Owner = owner;
            Title = InstanceContainer.Localization.GetTranslation("CreateMacro");
            DataContext = this;
            _usersets = usersets;

            if (usersets != null)
                foreach (var set in usersets)
                {
                    // Only names are added, so SelectedItem is later a string; setting index 0 on
                    // each pass leaves the first name selected whenever the collection has items.
                    UserSets.Items.Add(set.Name);
                    UserSets.SelectedIndex = 0;
                }

            RadioEmptyMacrobtn.IsChecked = true;
            // The property pattern matches only a non-null, empty collection; a null collection
            // leaves copying from a macro enabled.
            if (usersets is { Count: <= 0 })
                RadioCopyFromMacrobtn.IsEnabled = false;
            Loaded += MacroCreateDialog_Loaded;
        }

        public string MacroName { get; set; }

        private void okbtn_Click(object sender, RoutedEventArgs e)
        {
            // Empty stays the result when no radio is checked; the parameter radio is tested
            // before the macro radio.
            var crType = MacroCreationType.Empty;
            if (RadioEmptyMacrobtn.IsChecked == true)
                crType = MacroCreationType.Empty;
            if (RadioCopyFromParameterbtn.IsChecked == true)
                crType = MacroCreationType.CopyFromParameterValues;
            else if (RadioCopyFromMacrobtn.IsChecked == true)
                crType = MacroCreationType.CopyFromMacro;
            var creationParams = new MacroCreationParameter(crType)
            {
                MacroName = MacroName
            };

            // The source name is read only for CopyFromMacro, so other types never carry a stale
            // selection.
            if (crType == MacroCreationType.CopyFromMacro)
                creationParams.SourceMacroName = (string)UserSets.SelectedItem;

            var evValue = new MacroCreateEventParams{config = creationParams};
            RaiseOnOk(evValue);
            // When a handler reports an error the dialog stays open for correction instead of
            // closing with a result.
            if (evValue.IsError) return;

            DialogResult = true;
            Close();
        }

        private void RaiseOnOk(MacroCreateEventParams args)
        {
            OnOk?.Invoke(args);
        }

        /// <summary>
        /// Localizes captions and focuses the name box; it runs after either constructor's radio
        /// setup.
        /// </summary>
        private void MacroCreateDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Macronamelabel.Content = InstanceContainer.Localization.GetTranslation("MacronameTextBox");
            if (_usersets != null && _usersets.Count <= 0)
                RadioCopyFromMacrobtn.IsEnabled = false;
            Okbtn.Content = InstanceContainer.Localization.GetTranslation("OK");
            Cancelbtn.Content = InstanceContainer.Localization.GetTranslation("Cancel");
            RadioEmptyMacrobtn.Content = InstanceContainer.Localization.GetTranslation("RadioEmptyMacro");
            RadioCopyFromParameterbtn.Content = InstanceContainer.Localization.GetTranslation("RadioCopyFromParameter");
            RadioCopyFromMacrobtn.Content = InstanceContainer.Localization.GetTranslation("RadioCopyFromUserMacro");
            // Resets the choice to an empty macro, overriding whatever the constructor checked.
            RadioEmptyMacrobtn.IsChecked = true;
            RadioCopyFromParameterbtn.IsChecked = false;
            RadioCopyFromMacrobtn.IsChecked = false;
            MacronameTextBox.Focus();
        }
    }
}

/*
 * Backs commissioning step 0, an overview of eight pages that each hold an enabled flag and a
 * localized name. Setting a PageData's Enabled raises PropertyChanged. Page_PropertyChanged copies
 * all eight flags into the step box status and the assistant's active step list, then raises
 * PageSelectionChanged and asks the assistant to recheck its navigation commands.
 */
using System.ComponentModel;
using DCS880_Assistant.View.Components;
using Core.Lib.Utils;
using System;
using System.Windows;

namespace DCS880_Assistant.ViewModel.Pages
{
    public class _0_Overview : PageViewModel
    {
        public _0_Overview(AssistantViewModel assistant) : base(assistant)
        {
        }

        public event EventHandler PageSelectionChanged = null;

        public class PageData : INotifyPropertyChanged
        {

            public PageData()
            {
                // Pages start disabled; nothing can be subscribed yet, so the change notification
                // reaches no one.
                Enabled = false;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public bool Enabled
            {
                get
                {
                    return _Enabled;
                }
                set
                {
                    _Enabled = value;
                    // Raised on every set, even if the value is unchanged, so listeners redo their
                    // sync each time.
                    RaisePropertyChanged("Enabled");
                }
            }
            public int Index { get; set; }

            public string Name { get; set; }

            void RaisePropertyChanged(string Property)
            {
                var eh = this.PropertyChanged;

                if (eh != null)
                {
                    eh(this, new PropertyChangedEventArgs(Property));
                }
            }
            bool _Enabled;
        }

        public PageData[] Pages { get; private set; } 

        public override int StepNumber { get { return 0; } }

        public override void Initialize(Action callback)
        {
            // There is nothing to load, so the callback runs at once.
            callback();
        }

        // Loads the localized string from the language DB 
        public void UpdateLanguage()
        {
            //We need to enum all pages and assign the localized name here

            string m_LanguageDB = "DCS880_Assistant.View.ViewData.TL880_Assistant_Language";

            // Key order must match page order; this throws if Pages is null or has fewer than
            // eight entries.
            Pages[0].Name = FactoryInstanceContainer.Localization.Translate("1558");
            Pages[1].Name = FactoryInstanceContainer.Localization.Translate("1.1");
            Pages[2].Name = FactoryInstanceContainer.Localization.Translate("4388");
            Pages[3].Name = FactoryInstanceContainer.Localization.Translate("4590");
            Pages[4].Name = FactoryInstanceContainer.Localization.Translate("17020");
            Pages[5].Name = FactoryInstanceContainer.Localization.Translate("5402");
            Pages[6].Name = FactoryInstanceContainer.Localization.Translate("5554");
            Pages[7].Name = FactoryInstanceContainer.Localization.Translate("5714");
        }

        void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < 8; i++)
            {
                // StepStatus is offset by one from Pages, so Pages[0] drives StepStatus[1] and
                // ActiveCommissioningSteps[0]. All eight are rewritten whichever page changed.
                CommissioningStepBox.StepStatus[i + 1] = Pages[i].Enabled ? CommissioningStepBox.StepState.Enabled : CommissioningStepBox.StepState.Disabled;
                Assistant.ActiveCommissioningSteps[i] = Pages[i].Enabled ? StepEnableState.Enabled : StepEnableState.Disabled;
             }
            var eh = this.PageSelectionChanged;

            if (eh != null)
            {
                eh(this, new EventArgs());
            }

            // This runs after both arrays are updated, so the navigation check sees the new
            // enabled set.
            Assistant.RecheckNavigationCommandsState();
        }
    }
}

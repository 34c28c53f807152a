/*
 * Builds the menu bar's font-size and language entries and keeps their check marks and the current
 * language in step with events on a shared Prism event aggregator. The constructor creates three
 * font-size commands with Ctrl+F7, Ctrl+F8 and Ctrl+F9 shortcuts and one command for each client
 * language, and passes every entry through Add, which registers any shortcut with the shell and
 * hands the item to the view. Choosing a font entry publishes a window-skin event and a font-size
 * event. Choosing a language only publishes LanguageChange, and the view model's own subscription
 * to that event then updates the view. Selections also record a "Menu CommandName" usage analytics
 * event.
 */
using Core.Events;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Modules.Menubar.View;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows.Input;

namespace Core.Modules.Menubar
{
    public class MenuBarViewModel : IMenuBar
    {
        #region Fields
        private readonly IEventAggregator eventAggregator;
        private readonly ILocalizationProvider localizationProvider;
        private readonly IShell shell;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        private readonly MenubarView view;
        /// <summary>
        /// The commands are numbered in reverse order of size: command3 is the Medium entry,
        /// command2 Large and command1 ExtraLarge.
        /// </summary>
        private MenuDelegateCommand command1;
        private MenuDelegateCommand command2;
        private MenuDelegateCommand command3;
        #endregion

        #region Ctor
        public MenuBarViewModel(MenubarView view, IShell shell, IEventAggregator eventAggregator, IUsageAnalyticsCollector usageAnalyticsCollector, ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
            this.view = view;
            this.shell = shell;
            this.eventAggregator = eventAggregator;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            // Font items are added before the subscriptions below, so all three font commands
            // exist before SomethingWithFontSize can be called.
            this.AddFontSizeMenuItems();
            this.AddLanguageMenuItems();
            if (eventAggregator != null)
            {
                // This subscribes to FontSizeChangingEventArgs, which is a different event type
                // from FontSizeChangingEventArgs2, the one the font menu handlers publish.
                var evt = eventAggregator.GetEvent<FontSizeChangingEventArgs>();
                evt?.Subscribe(this.SomethingWithFontSize);
            }
            if (eventAggregator != null)
            {
                // Language changes reach ChangeLanguage through this subscription with
                // republishing turned off, whether they come from this menu's CommandHandle or
                // from elsewhere.
                eventAggregator.GetEvent<LanguageChange>()?.Subscribe(this.SomethingWithLanguage);
            }
        }
        #endregion

        #region Methods
        public void Add(string moduleName, string fullTranslationXPath, Microsoft.Practices.Prism.Commands.DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter, string automationId)
        {
            if (inputBinding != null)
            {
                // The shortcut is registered with the shell before the item is handed to the view.
                this.shell.RegisterKeyCommand(inputBinding);
            }
            this.view.Add(moduleName, fullTranslationXPath, command, inputBinding, type, commandParameter, automationId);

            // When the module is Diagnostics (matched case-insensitively), the offline virtual
            // drives connection is selected and the command can run with the given parameter, the
            // command is executed at once while it is being added. The Home items this class adds
            // never match this condition.
            if (moduleName != null && moduleName.Equals("Diagnostics", StringComparison.OrdinalIgnoreCase) && InstanceContainer.OfflineVirtualDrivesSelected == ConnectionEnum.OfflineVirtualDrives && command != null && command.CanExecute(commandParameter))
            { command.Execute(commandParameter); }
        }

        public void Add(string moduleName, string fullTranslationXPath, Microsoft.Practices.Prism.Commands.DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter)
        {
            // This overload passes an empty automation id.
            Add(moduleName, fullTranslationXPath, command, inputBinding, type, commandParameter, string.Empty);
        }

        /// <summary>
        /// Maps a fixed set of culture codes to flag image locations by exact, case-sensitive
        /// match. Null, empty or unlisted codes yield an empty string. For example, "zh-CN" gives
        /// empty because only the neutral "zh" is listed.
        /// </summary>
        private string GetFlag(string a)
        {
            if (string.IsNullOrEmpty(a)) { return string.Empty; }
            if ("af-ZA".Equals(a)) { return "https://flags.example/Icon/flags/Afrikaans.png"; }
            if ("zh-TW".Equals(a)) { return "https://flags.example/Icon/flags/Taiwan.png"; }
            if ("tr-TR".Equals(a)) { return "https://flags.example/Icon/flags/turkey.png"; }
            if ("zh".Equals(a)) { return "https://flags.example/Icon/flags/China.png"; }
            if ("cs-CZ".Equals(a)) { return "https://flags.example/Icon/flags/Czech.png"; }
            if ("fr-FR".Equals(a)) { return "https://flags.example/Icon/flags/France.png"; }
            if ("id".Equals(a)) { return "https://flags.example/Icon/flags/Indonesian.png"; }
            if ("ja-JP".Equals(a)) { return "https://flags.example/Icon/flags/Japanese.png"; }
            return string.Empty;
        }

        private void SomethingWithLanguage(string a)
        {
            // False is passed because this runs inside a LanguageChange handler; publishing
            // LanguageChange from here would publish the event again while it is being handled.
            this.ChangeLanguage(a, false);
        }

        private void AddLanguageMenuItems()
        {
            // Each language gets its own command bound to CommandHandle, with the language code as
            // the command parameter, no shortcut and the flag location as the final argument. The
            // code is embedded in the translation path, so "fr-FR" gives
            // /settingsmenu/selectlanguage/language[@code='fr-FR'].
            foreach (var item in this.localizationProvider.ClientApplicationLanguages)
            {
                var command = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.CommandHandle);
                command.IsActive = true;
                var flag = GetFlag(item);
                this.Add("Home", "/settingsmenu/selectlanguage/language[@code='" + item + "']", command, null, MenubarCategory.EditLanguage, item, flag);
            }
        }

        private void AddFontSizeMenuItems()
        {
            // Medium is the only entry created checked, so it is the initial selection. The
            // Ctrl+F7, Ctrl+F8 and Ctrl+F9 shortcuts are registered with the shell through Add.
            this.command3 = new MenuDelegateCommand(this.OnMediumFontSize);
            this.command3.IsActive = true;
            this.command3.IsChecked = true;
            this.Add("Home", "/settingsmenu/selectfontsize/fontsize[@code='Medium']", this.command3, new InputBinding(this.command3, new KeyGesture(Key.F7, ModifierKeys.Control)), MenubarCategory.View, null, "selectfontsize_fontsize[@code='Medium']");

            this.command2 = new MenuDelegateCommand(this.OnLargeFontSize);
            this.command2.IsActive = true;
            this.Add("Home", "/settingsmenu/selectfontsize/fontsize[@code='Large']", this.command2, new InputBinding(this.command2, new KeyGesture(Key.F8, ModifierKeys.Control)), MenubarCategory.View, null, "selectfontsize_fontsize[@code='Large']");

            this.command1 = new MenuDelegateCommand(this.OnExtraLargeFontSize);
            this.command1.IsActive = true;
            this.Add("Home", "/settingsmenu/selectfontsize/fontsize[@code='ExtraLarge']", this.command1, new InputBinding(this.command1, new KeyGesture(Key.F9, ModifierKeys.Control)), MenubarCategory.View, null, "selectfontsize_fontsize[@code='ExtraLarge']");
        }

        private void ChangeLanguage(string language, bool triggerLanguageChange)
        {
            // Reselecting the language that is already active returns here, so the view is not
            // updated and no analytics event is recorded.
            if (language == this.localizationProvider.Language)
            {
                return;
            }
            // The view is told which language item was clicked. The event is published only when
            // requested, and the language is then recorded as a name property in usage analytics.
            this.view.LangMenuItemClicked(language);
            if (triggerLanguageChange)
            {
                this.eventAggregator.GetEvent<LanguageChange>().Publish(language);
            }
            this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetNameProperty(language), null);
        }

        /// <summary>
        /// This only brings the check marks in line with a font size changed elsewhere. It
        /// publishes no skin or font events. The Medium, Large and ExtraLarge entries stand for the
        /// sizes Small, Normal and Large; any value other than Small or Normal is treated as Large.
        /// </summary>
        private void SomethingWithFontSize(FontSizeEnum a)
        {
            if (a == FontSizeEnum.Small)
            {
                this.command3.IsChecked = true;
                this.command2.IsChecked = false;
                this.command1.IsChecked = false;
                // Each branch records analytics under the enum name of that branch, so an unlisted
                // value is reported as Large.
                this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Small.ToString()), null);
            }
            else if (a == FontSizeEnum.Normal)
            {
                this.command3.IsChecked = false;
                this.command2.IsChecked = true;
                this.command1.IsChecked = false;
                this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Normal.ToString()), null);
            }
            else
            {
                this.command3.IsChecked = false;
                this.command2.IsChecked = false;
                this.command1.IsChecked = true;
                this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Large.ToString()), null);
            }
        }

        private void CommandHandle(object language)
        {
            // Publishes the language code as a string, or null when the parameter is null. The
            // view and analytics updates happen later, when this view model's own LanguageChange
            // subscription receives the event.
            this.eventAggregator.GetEvent<LanguageChange>().Publish(language?.ToString());
        }

        private void OnMediumFontSize(object parameter)
        {
            // Medium pairs the WindowSkinNormal event with FontSizeEnum.Small. The order is skin
            // event, then check marks, then the font-size event, then analytics.
            this.eventAggregator.GetEvent<WindowSkinNormal>().Publish(string.Empty);
            this.command3.IsChecked = true;
            this.command2.IsChecked = false;
            this.command1.IsChecked = false;
            this.eventAggregator.GetEvent<FontSizeChangingEventArgs2>().Publish(FontSizeEnum.Small);
            this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Small.ToString()), null);
        }

        private void OnLargeFontSize(object parameter)
        {
            // Large pairs the WindowSkinMediumSize event with FontSizeEnum.Normal, in the same
            // order as the Medium handler.
            this.eventAggregator.GetEvent<WindowSkinMediumSize>().Publish(string.Empty);
            this.command3.IsChecked = false;
            this.command2.IsChecked = true;
            this.command1.IsChecked = false;
            this.eventAggregator.GetEvent<FontSizeChangingEventArgs2>().Publish(FontSizeEnum.Normal);
            this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Normal.ToString()), null);
        }

        private void OnExtraLargeFontSize(object parameter)
        {
            // ExtraLarge pairs the WindowSkinOverSize event with FontSizeEnum.Large, in the same
            // order as the Medium handler.
            this.eventAggregator.GetEvent<WindowSkinOverSize>().Publish(string.Empty);
            this.command3.IsChecked = false;
            this.command2.IsChecked = false;
            this.command1.IsChecked = true;
            this.eventAggregator.GetEvent<FontSizeChangingEventArgs2>().Publish(FontSizeEnum.Large);
            this.usageAnalyticsCollector.PublishEventData("Menu CommandName", this.usageAnalyticsCollector.PropertiesFactory.GetFontAndScreenResolution(FontSizeEnum.Large.ToString()), null);
        }
        #endregion
    }
}

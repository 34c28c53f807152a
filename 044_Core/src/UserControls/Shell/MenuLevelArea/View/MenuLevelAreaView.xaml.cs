/*
 * Keeps a three-button font-size selector in step with the rest of the application through the
 * shared event aggregator and localization service from InstanceContainer. A click publishes a
 * skin event and then a font-size event. Initialize listens for a separate font-size event, so
 * that changes made elsewhere check the matching button, and for language changes, so that the
 * tooltips are translated again. Neither of these listeners exists until Initialize is called
 * after construction.
 */
using Core.Events;
using Core.Lib.Events;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.Shell.MenuLevelArea.View
{
    /// <summary>
    /// MenuLevelAreaView.xaml 的互動邏輯
    /// </summary>
    public partial class MenuLevelAreaView : UserControl
    {

        public MenuLevelAreaView()
        {
            // Must run first, because it creates the SmallFont, MiddleFont and LargeFont buttons
            // that the tooltip update writes to.
            InitializeComponent();
            this.UpdateRadioButtonContentText();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Each call adds another handler, and this subscription stays even when the aggregator
            // check below returns early.
            InstanceContainer.Localization.LanguageChanging += this.LanguageChanged;
            var eventAggregator = InstanceContainer.EventAggregator as IEventAggregator;
            if (eventAggregator == null)
                return;
            // Setting IsChecked does not raise the buttons' Click handlers, so an incoming size is
            // shown without being published back; values other than the three listed leave the
            // selection unchanged.
            eventAggregator.GetEvent<FontSizeChangingEventArgs2>().Subscribe((u) =>
            {
                switch (u)
                {
                    case Core.Lib.Events.FontSizeEnum.Small: this.SmallFont.IsChecked = true; break;
                    case Core.Lib.Events.FontSizeEnum.Normal: this.MiddleFont.IsChecked = true; break;
                    case Core.Lib.Events.FontSizeEnum.Large: this.LargeFont.IsChecked = true; break;
                }
            });
        }

        /// <summary>
        /// 當語言切換時發生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageChanged(object sender, Lib.Events.LanguageChangedEventArgs e)
        {
            this.UpdateRadioButtonContentText();
        }

        /// <summary>
        /// 選擇小字母
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmallFont_Click(object sender, RoutedEventArgs e)
        {
            // Publishes the skin event, with an empty string as its payload, before the font-size
            // event; the middle and large handlers follow the same order.
            var eventAggregator = InstanceContainer.EventAggregator;
            (eventAggregator.GetEvent<WindowSkinNormal>() as PubSubEvent<string>).Publish(string.Empty);
            eventAggregator.GetEvent<FontSizeChangingEventArgs>().Publish(Core.Lib.Events.FontSizeEnum.Small);
        }

        /// <summary>
        /// 這是更新 RadioButton 的 ToolTip 的方法
        /// </summary>
        private void UpdateRadioButtonContentText()
        {
            // Translations are fetched on every call, so running this again after a language
            // change replaces all three tooltips with text in the new language.
            this.SmallFont.ToolTip = InstanceContainer.Localization.GetTranslation("Switch_to_Normal");
            this.MiddleFont.ToolTip = InstanceContainer.Localization.GetTranslation("Switch_to_Normal");
            this.LargeFont.ToolTip = InstanceContainer.Localization.GetTranslation("Switch_to_Large");
        }

        /// <summary>
        /// 選擇中字母
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiddleFont_Click(object sender, RoutedEventArgs e)
        {
            var eventAggregator = InstanceContainer.EventAggregator;
            (eventAggregator.GetEvent<WindowSkinMediumSize>() as PubSubEvent<string>).Publish(string.Empty);
            eventAggregator.GetEvent<FontSizeChangingEventArgs>().Publish(Core.Lib.Events.FontSizeEnum.Normal);
        }

        /// <summary>
        /// 選擇大字母
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LargeFont_Click(object sender, RoutedEventArgs e)
        {
            var eventAggregator = InstanceContainer.EventAggregator;
            (eventAggregator.GetEvent<WindowSkinOverSize>() as PubSubEvent<string>).Publish(string.Empty);
            eventAggregator.GetEvent<FontSizeChangingEventArgs>().Publish(Core.Lib.Events.FontSizeEnum.Large);
        }
    }
}

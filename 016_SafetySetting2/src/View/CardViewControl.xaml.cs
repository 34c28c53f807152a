/*
 * Hosts three content slots (selector, main, properties) whose row heights are dependency
 * properties, and spreads localization to everything inside them. The constructor stores a
 * provider under "LP" before the XAML loads. InitializeLocalizationProvider keeps the event
 * aggregator and initializes this control's provider. OnApplyTemplate hands that stored aggregator
 * to every nested localization container. So the order of these calls decides whether children get
 * a real aggregator or null. Filling PropertiesArea for the first time makes its row visible.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for CardViewControl.xaml
    /// </summary>
    public partial class CardViewControl : UserControl, ILocalizationProviderContainer
    {
        Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator;

        public static readonly DependencyProperty MainAreaHeightProperty;
        public static readonly DependencyProperty MainAreaProperty;
        public static readonly DependencyProperty PropertiesAreaHeightProperty;
        public static readonly DependencyProperty PropertiesAreaProperty;
        public static readonly DependencyProperty SelectorAreaProperty;
        /// <summary>
        /// TryFindResource yields null when "LP" is missing, and the cast yields null for any other
        /// resource type, so callers must check for null.
        /// </summary>
        public ILocalizationProvider Localization { get { return this.TryFindResource("LP") as ILocalizationProvider; } }
        public object MainArea { get { return GetValue(MainAreaProperty); } set { SetValue(MainAreaProperty, value); } }
        public GridLength MainAreaHeight { get { return (GridLength)GetValue(MainAreaHeightProperty); } set { SetValue(MainAreaHeightProperty, value); } }
        public object PropertiesArea { get { return GetValue(PropertiesAreaProperty); } set { SetValue(PropertiesAreaProperty, value); } }
        public GridLength PropertiesAreaHeight { get { return (GridLength)GetValue(PropertiesAreaHeightProperty); } set { SetValue(PropertiesAreaHeightProperty, value); } }
        public object SelectorArea { get { return GetValue(SelectorAreaProperty); } set { SetValue(SelectorAreaProperty, value); } }

        static CardViewControl()
        {
            SelectorAreaProperty = DependencyProperty.Register("SelectorArea", typeof(object), typeof(CardViewControl));
            // The default split is 90 star for the main row and 0 pixels for properties, which
            // keeps the properties row collapsed until it gets content.
            MainAreaHeightProperty = DependencyProperty.Register("MainAreaHeight", typeof(GridLength), typeof(CardViewControl), new UIPropertyMetadata(new GridLength(90, GridUnitType.Star)));
            PropertiesAreaHeightProperty = DependencyProperty.Register("PropertiesAreaHeight", typeof(GridLength), typeof(CardViewControl), new UIPropertyMetadata(new GridLength(0)));
            // The callback reshapes the rows when PropertiesArea is set; the other slots have no
            // callback.
            PropertiesAreaProperty = DependencyProperty.Register("PropertiesArea", typeof(object), typeof(CardViewControl), new UIPropertyMetadata(OnPropertiesAreaChanged));
            MainAreaProperty = DependencyProperty.Register("MainArea", typeof(object), typeof(CardViewControl));
        }

        public CardViewControl()
        {
            // This must run before InitializeComponent so the provider is already in Resources
            // while the XAML content is built.
            SetupMultiLanguageSupport(this);
            InitializeComponent();
        }

        // Puts a localization provider under the "LP" key that Localization reads.
        private static void SetupMultiLanguageSupport(FrameworkElement element) => element.Resources["LP"] = new Core.Lib.Localization.LocalizationProvider();

        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            if (Localization != null)
            {
                this.Localization.Initialize(eventAggregator, this);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            foreach (var item in Core.Lib.Wpf.WpfTreeStructureExplorer.GetAllChildrenOfType<ILocalizationProviderContainer>(this).
            Concat(new[] { SelectorArea as ILocalizationProviderContainer }).
            Concat(Core.Lib.Wpf.WpfTreeStructureExplorer.GetAllChildrenOfType<ILocalizationProviderContainer>(SelectorArea as DependencyObject)).
            Concat(new[] { MainArea as ILocalizationProviderContainer }).
            Concat(Core.Lib.Wpf.WpfTreeStructureExplorer.GetAllChildrenOfType<ILocalizationProviderContainer>(MainArea as DependencyObject)).
            Concat(new[] { PropertiesArea as ILocalizationProviderContainer }).
            Concat(Core.Lib.Wpf.WpfTreeStructureExplorer.GetAllChildrenOfType<ILocalizationProviderContainer>(PropertiesArea as DependencyObject)).Distinct())
            {
                // This passes the aggregator stored by InitializeLocalizationProvider; if that has
                // not run yet, null is passed.
                if (item != null) item.InitializeLocalizationProvider(this.eventAggregator);
            }
        }

        private static void OnPropertiesAreaChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CardViewControl;
            if (control == null)
            {
                return;
            }
            // Only the change from null resizes the rows, from 90*:0 to 65*:25*. Replacing one
            // properties object with another keeps the current heights.
            if (e.OldValue == null)
            {
                control.MainAreaHeight = new GridLength(65, GridUnitType.Star);
                control.PropertiesAreaHeight = new GridLength(25, GridUnitType.Star);
            }
        }
    }
}

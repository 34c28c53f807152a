/*
 * A WPF user control that exposes a title, description, help text, hosted content and tooltip as
 * dependency properties so XAML can bind them. Setting Help drives InfoVisible through a static
 * change callback, so the info element is shown only while help text is non-empty. When its
 * template is applied, the control asks a tree helper for the nearest parent implementing
 * ILocalizationProviderContainer, takes that parent's provider, reads the translated tooltip and
 * subscribes to LanguageChanging so the tooltip is re-read later. A second partial user control,
 * with only a constructor, is declared alongside it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// DescriptionControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DescriptionControl : UserControl
    {
        /// <summary>
        /// Defaults: 30.0 for the minimum height, empty strings for text properties and Collapsed
        /// for both visibility properties.
        /// </summary>
        public static readonly DependencyProperty DescriptionMinimumHeightProperty = DependencyProperty.Register("DescriptionMinimumHeight", typeof(double), typeof(DescriptionControl), new UIPropertyMetadata(30.0));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(DescriptionControl), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Help is the only property with a change callback. The callback does not fire for the
        /// default value, so InfoVisible's own Collapsed default matches the empty starting Help.
        /// </summary>
        public static readonly DependencyProperty HelpProperty = DependencyProperty.Register("Help", typeof(string), typeof(DescriptionControl), new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Typed as object so any content can be hosted. No change callback is attached.
        /// </summary>
        public static readonly DependencyProperty HostedControlProperty = DependencyProperty.Register("HostedControl", typeof(object), typeof(DescriptionControl), new UIPropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty InfoVisibleProperty = DependencyProperty.Register("InfoVisible", typeof(Visibility), typeof(DescriptionControl), new UIPropertyMetadata((Object)Visibility.Collapsed));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DescriptionControl), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(DescriptionControl), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// No code in this class changes ToolTipVisible, so it stays Collapsed unless set from
        /// outside.
        /// </summary>
        public static readonly DependencyProperty ToolTipVisibleProperty = DependencyProperty.Register("ToolTipVisible", typeof(Visibility), typeof(DescriptionControl), new UIPropertyMetadata((Object)Visibility.Collapsed));

        public DescriptionControl()
        {
            // Loads the XAML part of the control. This must run before the template is applied and
            // bindings take effect.
            InitializeComponent();
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public double DescriptionMinimumHeight
        {
            get
            {
                return (double)GetValue(DescriptionMinimumHeightProperty);
            }
            set
            {
                SetValue(DescriptionMinimumHeightProperty, value);
            }
        }

        public string Help
        {
            get
            {
                return (string)GetValue(HelpProperty);
            }
            set
            {
                SetValue(HelpProperty, value);
            }
        }

        public object HostedControl
        {
            get
            {
                return (object)GetValue(HostedControlProperty);
            }
            set
            {
                SetValue(HostedControlProperty, value);
            }
        }

        public Visibility InfoVisible
        {
            get
            {
                return (Visibility)GetValue(InfoVisibleProperty);
            }
            set
            {
                SetValue(InfoVisibleProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string ToolTipText
        {
            get
            {
                return (string)GetValue(ToolTipTextProperty);
            }
            set
            {
                SetValue(ToolTipTextProperty, value);
            }
        }

        public Visibility ToolTipVisible
        {
            get
            {
                return (Visibility)GetValue(ToolTipVisibleProperty);
            }
            set
            {
                SetValue(ToolTipVisibleProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Set tooltip on info button.
            Core.Lib.Interface.ILocalizationProvider localizationProvider = Core.Lib.Wpf.WpfTreeStructureExplorer.GetFirstParentOfType<Core.Lib.Interface.ILocalizationProviderContainer>(this)?.Localization;
            // If no container or provider is found, ToolTipText becomes null. It also becomes null
            // when the translation is not a string, because of the "as" cast.
            this.ToolTipText = localizationProvider?.GetTranslation(@"@StrID_ToolTip") as string;

            if (localizationProvider != null)
            {
                // Removing the handler before adding it keeps one subscription even when the
                // template is applied more than once. Removing a handler that was never added does
                // nothing.
                localizationProvider.LanguageChanging -= new EventHandler<Core.Lib.Events.LanguageChangedEventArgs>(this.ApplyLocalization);
                localizationProvider.LanguageChanging += new EventHandler<Core.Lib.Events.LanguageChangedEventArgs>(this.ApplyLocalization);
            }
        }

        private static void OnPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            DescriptionControl descriptionControl;
            // A null new value is treated as empty text. For example, Help = null gives Collapsed,
            // and Help = "x" gives Visible.
            String text = e.NewValue?.ToString() ?? string.Empty;
            descriptionControl = d as DescriptionControl;

            // The callback is static and receives the owner as object, so the cast guards against
            // other owner types.
            if (descriptionControl == null)
                return;

            descriptionControl.InfoVisible = (String.IsNullOrEmpty(text)) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The provider is taken from the event sender rather than stored. If the sender is not an
        /// ILocalizationProvider, ToolTipText is set to null.
        /// </summary>
        private void ApplyLocalization(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            Core.Lib.Interface.ILocalizationProvider localizationProvider = sender as Core.Lib.Interface.ILocalizationProvider;
            this.ToolTipText = localizationProvider?.GetTranslation(@"@StrID_ToolTip") as string;
        }
    }

    /// <summary>
    /// IntAndVerticalDescription.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class IntAndVerticalDescription : UserControl
    {
        public IntAndVerticalDescription()
        {
            InitializeComponent();
        }
    }
}

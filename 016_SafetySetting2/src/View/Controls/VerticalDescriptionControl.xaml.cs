/*
 * A labelled wrapper control that shows a title, a description and a hosted control, all supplied
 * through dependency properties for XAML binding. Setting Help drives InfoVisible through a change
 * callback. When the template is applied, the control looks up the localization of the nearest
 * ancestor that provides one, fills ToolTipText from a fixed translation key, and re-reads that
 * key whenever the language changes.
 */
namespace SafetySetting2.View.Controls;

using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Wpf;

/// <summary>
/// VerticalDescriptionControl.xaml에 대한 상호 작용 논리
/// </summary>
public partial class VerticalDescriptionControl : UserControl
{
    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(nameof(Description), typeof(string), typeof(VerticalDescriptionControl), new UIPropertyMetadata(string.Empty));

    /// <summary>
    /// Registered with HelpChangedCallback so that InfoVisible follows every change of Help.
    /// </summary>
    public static readonly DependencyProperty HelpProperty =
        DependencyProperty.Register(nameof(Help), typeof(string), typeof(VerticalDescriptionControl), new UIPropertyMetadata(string.Empty, HelpChangedCallback));

    public static readonly DependencyProperty HostedControlProperty =
        DependencyProperty.Register(nameof(HostedControl), typeof(object), typeof(VerticalDescriptionControl), new UIPropertyMetadata(null));

    /// <summary>
    /// Starts Collapsed because Help defaults to an empty string, which the callback maps to
    /// Collapsed.
    /// </summary>
    public static readonly DependencyProperty InfoVisibleProperty =
        DependencyProperty.Register(nameof(InfoVisible), typeof(Visibility), typeof(VerticalDescriptionControl), new UIPropertyMetadata(Visibility.Collapsed));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(VerticalDescriptionControl), new UIPropertyMetadata(string.Empty));

    public static readonly DependencyProperty ToolTipTextProperty =
        DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(VerticalDescriptionControl), new UIPropertyMetadata(string.Empty));

    public static readonly DependencyProperty ToolTipVisibleProperty =
        DependencyProperty.Register(nameof(ToolTipVisible), typeof(Visibility), typeof(VerticalDescriptionControl), new UIPropertyMetadata(Visibility.Collapsed));

    public VerticalDescriptionControl()
    {
        InitializeComponent();
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string Help
    {
        get => (string)GetValue(HelpProperty);
        set => SetValue(HelpProperty, value);
    }

    public object HostedControl
    {
        get => GetValue(HostedControlProperty);
        set => SetValue(HostedControlProperty, value);
    }

    public Visibility InfoVisible
    {
        get => (Visibility)GetValue(InfoVisibleProperty);
        set => SetValue(InfoVisibleProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string ToolTipText
    {
        get => (string)GetValue(ToolTipTextProperty);
        set => SetValue(ToolTipTextProperty, value);
    }

    public Visibility ToolTipVisible
    {
        get => (Visibility)GetValue(ToolTipVisibleProperty);
        set => SetValue(ToolTipVisibleProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Takes the first ancestor implementing ILocalizationProviderContainer; with no such
        // ancestor the result is null and ToolTipText is set to null.
        var parentLocalization = this.GetFirstParentOfType<ILocalizationProviderContainer>()?.Localization;
        this.ToolTipText = (string)parentLocalization?.GetTranslation("v(6GUy#6");

        if (parentLocalization != null)
        {
            // Removing the handler before adding it keeps a repeated OnApplyTemplate call from
            // subscribing twice and updating the tooltip twice per language change.
            parentLocalization.LanguageChanging -= this.LocalizationOnLanguageChanging;
            parentLocalization.LanguageChanging += this.LocalizationOnLanguageChanging;
        }

    }
    private static void HelpChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var owner = d as VerticalDescriptionControl;
        // Guards against the callback being invoked for another DependencyObject type, in which
        // case nothing is changed.
        if (owner == null)
        {
            return;
        }

        // For example, Help "See manual" gives Visible, while null or "" gives Collapsed.
        var value = e.NewValue?.ToString() ?? string.Empty;
        owner.InfoVisible = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
    }

    private void LocalizationOnLanguageChanging(object sender, LanguageChangedEventArgs arg)
    {
        // The provider raising the event is queried directly, so the key is translated for the new
        // language; if the sender is not an ILocalizationProvider, ToolTipText becomes null.
        var localization = sender as ILocalizationProvider;
        this.ToolTipText = (string)localization?.GetTranslation("v(6GUy#6");
    }
}

/*
 * Implements a side pane that alternates between two configured layouts, Mode1 and Mode2, with
 * ActiveMode coerced to one of them and re-coerced when either mode changes. A click on the
 * expander starts AnimOut on the ContentArea panel and SwapIconOut on the Expander panel. When
 * AnimOut completes, ActiveMode flips and AnimIn runs, and when AnimIn completes, _isAnimating is
 * cleared so the next click is accepted. SwapIconOut's completion likewise starts SwapIconIn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using DRAVEVIO.CommonUX.Generated.Icons;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.LeftPane
{
    public partial class LeftPane
    {
        /// <summary>
        /// Layouts the pane can take. Mode1, Mode2 and ActiveMode each hold one, and the toggle
        /// only moves between the two chosen ones.
        /// </summary>
        public enum LeftPaneModeEnum
        {
            Collapsed,
            Thumbs,
            Compact,
            Full
        }

        /// <summary>
        /// The default Guid is generated once, when the type's static fields initialize, so every
        /// LeftPane that leaves GroupName unset shares the same string.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName",
            typeof(string), typeof(LeftPane), new PropertyMetadata(Guid.NewGuid().ToString()));

        [HideFromDocumentation]
        public static readonly DependencyProperty ShowToggleButtonProperty = DependencyProperty.Register("ShowToggleButton",
            typeof(bool), typeof(LeftPane), new PropertyMetadata(true));

        [HideFromDocumentation]
        public static readonly DependencyProperty ToggleIconMode1Property = DependencyProperty.Register("ToggleIconMode1",
            typeof(IconType), typeof(LeftPane));

        [HideFromDocumentation]
        public static readonly DependencyProperty ToggleIconMode2Property = DependencyProperty.Register("ToggleIconMode2",
            typeof(IconType), typeof(LeftPane));

        /// <summary>
        /// Coerced by CoerceValueCallback. The Collapsed default matches Mode1's default, so the
        /// initial value passes coercion unchanged.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ActiveModeProperty = DependencyProperty.Register("ActiveMode",
            typeof(LeftPaneModeEnum), typeof(LeftPane), new PropertyMetadata(LeftPaneModeEnum.Collapsed, null, CoerceValueCallback));

        [HideFromDocumentation]
        public static readonly DependencyProperty Mode1Property = DependencyProperty.Register("Mode1",
            typeof(LeftPaneModeEnum), typeof(LeftPane), new PropertyMetadata(LeftPaneModeEnum.Collapsed, Mode1PropertyChangedCallback));

        [HideFromDocumentation]
        public static readonly DependencyProperty Mode2Property = DependencyProperty.Register("Mode2",
            typeof(LeftPaneModeEnum), typeof(LeftPane), new PropertyMetadata(LeftPaneModeEnum.Full, Mode2PropertyChangedCallback));

        [HideFromDocumentation]
        public static readonly DependencyProperty Mode1ContentProperty = DependencyProperty.Register("Mode1Content",
            typeof(FrameworkElement), typeof(LeftPane));

        [HideFromDocumentation]
        public static readonly DependencyProperty Mode2ContentProperty = DependencyProperty.Register("Mode2Content",
            typeof(FrameworkElement), typeof(LeftPane));

        [HideFromDocumentation]
        public static readonly DependencyProperty CustomDataContextProperty = DependencyProperty.Register(
            "CustomDataContext", typeof(object), typeof(LeftPane));

        /// <summary>
        /// Each storyboard is looked up through FindResource on every access rather than cached.
        /// FindResource throws if the key is not found, and the as-cast yields null for a resource
        /// of another type.
        /// </summary>
        private Storyboard _storyboardAnimOut => FindResource("AnimOut") as Storyboard;
        private Storyboard _storyboardAnimIn => FindResource("AnimIn") as Storyboard;
        private Storyboard _storyboardSwapIconOut => FindResource("SwapIconOut") as Storyboard;
        private Storyboard _storyboardSwapIconIn => FindResource("SwapIconIn") as Storyboard;

        /// <summary>
        /// True from an accepted click until AnimIn completes; while it is set, further clicks are
        /// ignored, so a toggle cannot start mid-animation.
        /// </summary>
        private bool _isAnimating;

        public LeftPane()
        {
            InitializeComponent();
            // Bindings inside the control resolve against its own properties, and a DataContext
            // inherited from a parent does not reach its children.
            DataContext = this;
        }

        public string GroupName
        {
            get => (string)GetValue(GroupNameProperty);
            set => SetValue(GroupNameProperty, value);
        }

        public bool ShowToggleButton
        {
            get => (bool)GetValue(ShowToggleButtonProperty);
            set => SetValue(ShowToggleButtonProperty, value);
        }

        public IconType ToggleIconMode1
        {
            get => (IconType)GetValue(ToggleIconMode1Property);
            set => SetValue(ToggleIconMode1Property, value);
        }

        public IconType ToggleIconMode2
        {
            get => (IconType)GetValue(ToggleIconMode2Property);
            set => SetValue(ToggleIconMode2Property, value);
        }

        /// <summary>
        /// The boxed enum is turned into its name and parsed back, then checked against the two
        /// modes. Example: with Mode1 Collapsed and Mode2 Full, setting Compact yields Collapsed,
        /// while Full stays Full.
        /// </summary>
        [HideFromDocumentation]
        private static object CoerceValueCallback(DependencyObject d, object basevalue)
        {
            var leftPane = d as LeftPane;
            Enum.TryParse(basevalue.ToString(), out LeftPaneModeEnum value);
            bool isNotActiveMode = leftPane.Mode1 != value && leftPane.Mode2 != value;
            if (isNotActiveMode)
                value = leftPane.Mode1;
            return value;
        }

        public LeftPaneModeEnum ActiveMode
        {
            get => (LeftPaneModeEnum)GetValue(ActiveModeProperty);
            set => SetValue(ActiveModeProperty, value);
        }

        /// <summary>
        /// Re-coercion starts from the value that was last set, not the coerced one. Example: with
        /// ActiveMode set to Full, changing Mode2 to Thumbs gives Collapsed (Mode1); changing Mode2
        /// back to Full restores Full.
        /// </summary>
        private static void Mode1PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ActiveModeProperty);
        }

        public LeftPaneModeEnum Mode1
        {
            get => (LeftPaneModeEnum)GetValue(Mode1Property);
            set => SetValue(Mode1Property, value);
        }

        private static void Mode2PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ActiveModeProperty);
        }

        public LeftPaneModeEnum Mode2
        {
            get => (LeftPaneModeEnum)GetValue(Mode2Property);
            set => SetValue(Mode2Property, value);
        }

        public FrameworkElement Mode1Content
        {
            get => (FrameworkElement)GetValue(Mode1ContentProperty);
            set => SetValue(Mode1ContentProperty, value);
        }

        public FrameworkElement Mode2Content
        {
            get => (FrameworkElement)GetValue(Mode2ContentProperty);
            set => SetValue(Mode2ContentProperty, value);
        }

        public object CustomDataContext
        {
            get => GetValue(CustomDataContextProperty);
            set => SetValue(CustomDataContextProperty, value);
        }

        private void AnimOut_Completed(object sender, EventArgs e)
        {
            // Runs once the out animation has finished, so the mode switch happens between the two
            // animations. With Mode1 Collapsed and Mode2 Full, Collapsed becomes Full and anything
            // else becomes Collapsed.
            ActiveMode = (ActiveMode == Mode1) ? Mode2 : Mode1;
            var scrollViewerContent = GetTemplateChild("ContentArea") as StackPanel;
            Storyboard.SetTarget(_storyboardAnimIn, scrollViewerContent);
            _storyboardAnimIn.Begin(scrollViewerContent);
        }

        private void AnimIn_Completed(object sender, EventArgs e)
        {
            // The last step of a toggle; only after this is the next click accepted.
            _isAnimating = false;
        }

        private void Expander_OnClick(object sender, RoutedEventArgs e)
        {
            if (_isAnimating)
                return;

            _isAnimating = true;
            _storyboardAnimOut.Stop();
            _storyboardAnimIn.Stop();

            var scrollViewerContent = GetTemplateChild("ContentArea") as StackPanel;
            Storyboard.SetTarget(_storyboardAnimOut, scrollViewerContent);
            _storyboardAnimOut.Begin(scrollViewerContent);

            // The icon swap starts alongside the content animation rather than after it.
            var scrollViewerExpander = GetTemplateChild("Expander") as StackPanel;
            Storyboard.SetTarget(_storyboardSwapIconOut, scrollViewerExpander);
            _storyboardSwapIconOut.Begin(scrollViewerExpander);
        }

        /// <summary>
        /// Chains the second half of the icon swap; the icon storyboards do not touch _isAnimating.
        /// </summary>
        private void SwapIconOut_OnCompleted(object sender, EventArgs e)
        {
            var scrollViewerExpander = GetTemplateChild("Expander") as StackPanel;
            Storyboard.SetTarget(_storyboardSwapIconIn, scrollViewerExpander);
            _storyboardSwapIconIn.Begin(scrollViewerExpander);
        }
    }
}

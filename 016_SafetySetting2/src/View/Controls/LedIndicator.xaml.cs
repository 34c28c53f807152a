/*
 * Turns two state flags and three tooltip strings into visibility values that this WPF user
 * control keeps in its own dependency properties. Changing IsOn or IsBlinking reruns one routine,
 * which shows at most one of two ellipses (the blinking one or the steady one), and only while
 * IsOn is true. Each tooltip string sets its own section's visibility when it changes. A shared
 * routine then shows the whole tooltip when any section is visible. All derived values are private
 * and are written only by these change callbacks.
 */
#nullable enable

using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// LedIndicator.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LedIndicator : UserControl
    {
        public LedIndicator()
        {
            // Loads the markup for this control; the dependency property values are tracked by WPF
            // independently of this call.
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to false. Its callback shares Indicator_Changed with IsOn, so toggling either
        /// flag re-evaluates both ellipses together.
        /// </summary>
        public static readonly DependencyProperty IsBlinkingProperty =
            DependencyProperty.Register("IsBlinking", typeof(bool), typeof(LedIndicator), new UIPropertyMetadata(false, IsBlinking_Changed));
        /// <summary>
        /// IsInUse has no change callback, so setting it changes none of the visibilities derived
        /// in this class.
        /// </summary>
        public static readonly DependencyProperty IsInUseProperty =
            DependencyProperty.Register("IsInUse", typeof(bool), typeof(LedIndicator), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register("IsOn", typeof(bool), typeof(LedIndicator), new UIPropertyMetadata(false, IsOn_Changed));
        /// <summary>
        /// The tooltip strings default to string.Empty, which the callbacks treat the same as a
        /// cleared value: the section is collapsed.
        /// </summary>
        public static readonly DependencyProperty TooltipDescriptionProperty =
            DependencyProperty.Register("TooltipDescription", typeof(string), typeof(LedIndicator), new UIPropertyMetadata(string.Empty, TooltipDescription_Changed));
        public static readonly DependencyProperty TooltipMembershipProperty =
            DependencyProperty.Register("TooltipMembership", typeof(string), typeof(LedIndicator), new UIPropertyMetadata(string.Empty, TooltipMembership_Changed));
        public static readonly DependencyProperty TooltipTitleProperty =
            DependencyProperty.Register("TooltipTitle", typeof(string), typeof(LedIndicator), new UIPropertyMetadata(string.Empty, TooltipTitle_Changed));

        /// <summary>
        /// These derived values all start Collapsed, which matches the false and empty defaults
        /// above. Change callbacks do not run for default values, so this match is what keeps a
        /// freshly created control consistent before any property is set.
        /// </summary>
        static readonly DependencyProperty BlinkingEllipseVisibilityProperty =
            DependencyProperty.Register("BlinkingEllipseVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));
        static readonly DependencyProperty OnEllipseVisibilityProperty =
            DependencyProperty.Register("OnEllipseVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));
        static readonly DependencyProperty TooltipDescriptionVisibilityProperty =
            DependencyProperty.Register("TooltipDescriptionVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));
        static readonly DependencyProperty TooltipMembershipVisibilityProperty =
            DependencyProperty.Register("TooltipMembershipVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));
        static readonly DependencyProperty TooltipTitleVisibilityProperty =
            DependencyProperty.Register("TooltipTitleVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));
        static readonly DependencyProperty TooltipVisibilityProperty =
            DependencyProperty.Register("TooltipVisibility", typeof(Visibility), typeof(LedIndicator), new UIPropertyMetadata(Visibility.Collapsed));

        public bool IsBlinking
        {
            get => (bool)GetValue(IsBlinkingProperty);
            set => SetValue(IsBlinkingProperty, value);
        }
        public bool IsInUse
        {
            get => (bool)GetValue(IsInUseProperty);
            set => SetValue(IsInUseProperty, value);
        }
        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }
        public string TooltipDescription
        {
            get => (string)GetValue(TooltipDescriptionProperty);
            set => SetValue(TooltipDescriptionProperty, value);
        }
        public string TooltipMembership
        {
            get => (string)GetValue(TooltipMembershipProperty);
            set => SetValue(TooltipMembershipProperty, value);
        }
        public string TooltipTitle
        {
            get => (string)GetValue(TooltipTitleProperty);
            set => SetValue(TooltipTitleProperty, value);
        }

        /// <summary>
        /// Only the change callbacks below write these private wrappers; outside code cannot set
        /// them directly.
        /// </summary>
        private Visibility BlinkingEllipseVisibility
        {
            get => (Visibility)GetValue(BlinkingEllipseVisibilityProperty);
            set => SetValue(BlinkingEllipseVisibilityProperty, value);
        }
        private Visibility OnEllipseVisibility
        {
            get => (Visibility)GetValue(OnEllipseVisibilityProperty);
            set => SetValue(OnEllipseVisibilityProperty, value);
        }
        private Visibility TooltipDescriptionVisibility
        {
            get => (Visibility)GetValue(TooltipDescriptionVisibilityProperty);
            set => SetValue(TooltipDescriptionVisibilityProperty, value);
        }
        private Visibility TooltipMembershipVisibility
        {
            get => (Visibility)GetValue(TooltipMembershipVisibilityProperty);
            set => SetValue(TooltipMembershipVisibilityProperty, value);
        }
        private Visibility TooltipTitleVisibility
        {
            get => (Visibility)GetValue(TooltipTitleVisibilityProperty);
            set => SetValue(TooltipTitleVisibilityProperty, value);
        }
        private Visibility TooltipVisibility
        {
            get => (Visibility)GetValue(TooltipVisibilityProperty);
            set => SetValue(TooltipVisibilityProperty, value);
        }

        private static void IsBlinking_Changed(object d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern check makes the callback do nothing if it is ever invoked for an object
            // that is not a LedIndicator.
            if (d is LedIndicator ledIndicator)
                ledIndicator.Indicator_Changed();
        }

        private static void IsOn_Changed(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LedIndicator ledIndicator)
                ledIndicator.Indicator_Changed();
        }

        private static void TooltipDescription_Changed(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LedIndicator ledIndicator)
            {
                // A null or empty string collapses this section. A whitespace-only string such as
                // " " counts as non-empty and makes the section visible.
                if (e.NewValue is not null && !string.IsNullOrEmpty(e.NewValue.ToString()))
                    ledIndicator.TooltipDescriptionVisibility = Visibility.Visible;
                else
                    ledIndicator.TooltipDescriptionVisibility = Visibility.Collapsed;

                // This call must come after the section visibility is set, because Tooltip_Changed
                // reads all three section values to decide the overall tooltip.
                ledIndicator.Tooltip_Changed();
            }
        }

        private static void TooltipMembership_Changed(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LedIndicator ledIndicator)
            {
                // This uses the same null-or-empty rule as the description section, applied to the
                // membership text.
                if (e.NewValue is not null && !string.IsNullOrEmpty(e.NewValue.ToString()))
                    ledIndicator.TooltipMembershipVisibility = Visibility.Visible;
                else
                    ledIndicator.TooltipMembershipVisibility = Visibility.Collapsed;

                ledIndicator.Tooltip_Changed();
            }
        }

        private static void TooltipTitle_Changed(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LedIndicator ledIndicator)
            {
                // This uses the same null-or-empty rule, applied to the title text.
                if (e.NewValue is not null && !string.IsNullOrEmpty(e.NewValue.ToString()))
                    ledIndicator.TooltipTitleVisibility = Visibility.Visible;
                else
                    ledIndicator.TooltipTitleVisibility = Visibility.Collapsed;

                ledIndicator.Tooltip_Changed();
            }
        }

        /// <summary>
        /// Sets the two ellipses so that no more than one of them is visible. For example,
        /// IsBlinking true with IsOn true shows only the blinking ellipse. IsBlinking true with
        /// IsOn false collapses both ellipses. IsBlinking false with IsOn true shows only the
        /// steady ellipse.
        /// </summary>
        private void Indicator_Changed()
        {
            if (IsBlinking)
            {
                BlinkingEllipseVisibility = IsOn ? Visibility.Visible : Visibility.Collapsed;
                // The steady ellipse is forced off while blinking, so the two ellipses never show
                // at the same time.
                OnEllipseVisibility = Visibility.Collapsed;
            }
            else
            {
                BlinkingEllipseVisibility = Visibility.Collapsed;
                OnEllipseVisibility = IsOn ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// TooltipVisibility is the OR of the three section visibilities. For example, an empty
        /// title, an empty membership and a description of "x" give Visible. Clearing the
        /// description afterwards gives Collapsed, because no section remains visible.
        /// </summary>
        private void Tooltip_Changed()
        {
            if (TooltipTitleVisibility == Visibility.Visible ||
                TooltipMembershipVisibility == Visibility.Visible ||
                TooltipDescriptionVisibility == Visibility.Visible)
                TooltipVisibility = Visibility.Visible;
            else
                TooltipVisibility = Visibility.Collapsed;
        }
    }
}

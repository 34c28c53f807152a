/*
 * Hosts an editable integer value with optional lower and upper bounds, a unit, labels and a
 * read-only switch, all as dependency properties. When Minimum or Maximum changes, its callback
 * rebuilds the matching label through GetLabelOfRange. WPF does not run these callbacks for the
 * registered defaults, so both labels stay empty until a bound is actually set. A size handler
 * keeps the grid's first column at least as wide as the widest size the input field has reached.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    public partial class TextboxedSliderControl : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(TextboxedSliderControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to int.MaxValue, which GetLabelOfRange treats as "no bound" and labels with an
        /// empty string.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(int?), typeof(TextboxedSliderControl),
                new UIPropertyMetadata(int.MaxValue, MaximumChanged));

        public static readonly DependencyProperty MaximumLabelProperty =
            DependencyProperty.Register(nameof(MaximumLabel), typeof(string), typeof(TextboxedSliderControl), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(int?), typeof(TextboxedSliderControl),
                new UIPropertyMetadata(int.MinValue, MinimumChanged));

        public static readonly DependencyProperty MinimumLabelProperty =
            DependencyProperty.Register(nameof(MinimumLabel), typeof(string), typeof(TextboxedSliderControl), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register(nameof(Unit), typeof(string), typeof(TextboxedSliderControl), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Binds two-way by default, so a binding on Value writes edits back to its source without
        /// an explicit Mode. The default is 0, not null.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(int?), typeof(TextboxedSliderControl),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public TextboxedSliderControl()
        {
            InitializeComponent();
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public int? Maximum
        {
            get { return (int?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public string MaximumLabel
        {
            get { return (string)GetValue(MaximumLabelProperty); }
            set { SetValue(MaximumLabelProperty, value); }
        }

        public int? Minimum
        {
            get { return (int?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public string MinimumLabel
        {
            get { return (string)GetValue(MinimumLabelProperty); }
            set { SetValue(MinimumLabelProperty, value); }
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Maps a bound to its label text. Null, int.MinValue and int.MaxValue mean there is no
        /// bound and give an empty string. Any other value, for example 50, gives "(+/- 50)". The
        /// same format is used for both Minimum and Maximum.
        /// </summary>
        private static string GetLabelOfRange(int? value)
        {
            if(!value.HasValue || value.Value == int.MinValue || value.Value == int.MaxValue)
                return string.Empty;

            return $"(+/- {value.Value})";
        }

        /// <summary>
        /// Rebuilds MaximumLabel each time Maximum changes, so the label follows the bound without
        /// a separate binding.
        /// </summary>
        private static void MaximumChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Casting the sender lets the callback ignore any object that is not this control.
            var control = sender as TextboxedSliderControl;

            if(control == null)
                return;

            control.MaximumLabel = GetLabelOfRange(control.Maximum);
        }

        /// <summary>
        /// Mirrors MaximumChanged for the lower bound and writes MinimumLabel.
        /// </summary>
        private static void MinimumChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as TextboxedSliderControl;

            if(control == null)
                return;

            control.MinimumLabel = GetLabelOfRange(control.Minimum);
        }

        /// <summary>
        /// Only ever raises the column's MinWidth. If the input field's widths are 40, then 60,
        /// then 50, MinWidth stays at 60, so the column never shrinks when the input gets narrower.
        /// </summary>
        private void IntInputField_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(mainGrid.ColumnDefinitions[0].MinWidth < e.NewSize.Width)
                mainGrid.ColumnDefinitions[0].MinWidth = e.NewSize.Width;
        }
    }
}

/*
 * Hosts an Actipro edit box that edits a nullable double, and keeps a tooltip showing the allowed
 * minimum and maximum. When Minimum or Maximum changes, the tooltip is rebuilt, and a Value
 * outside the new bound is cleared to null. When Value changes, NaN is cleared. A value outside
 * the range is cleared only when both bounds are set. The edit box's value is copied into Value
 * only when Return is pressed or focus leaves the box. The tooltip labels come from a localization
 * provider found on the first ancestor that carries one; that lookup happens in OnApplyTemplate.
 */
using Core.Lib.Interface;
using Core.Lib.Wpf;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Editors;
using Core.Lib.Localization;
using System.Runtime.CompilerServices;

namespace SafetySetting2.View.Controls {
    public partial class DoubleInputField : UserControl {
        /// <summary>
        /// Default precision is 3; changing it rebuilds the tooltip with the new rounding.
        /// </summary>
        public static readonly DependencyProperty DecimalsProperty;

        public static readonly DependencyProperty FormatProperty;

        public static readonly DependencyProperty IsReadOnlyProperty;

        /// <summary>
        /// double.MaxValue acts as the "no upper bound" default; the tooltip and validation both
        /// test against it exactly.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty;

        /// <summary>
        /// double.MinValue acts as the "no lower bound" default, mirroring Maximum.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty;

        public static readonly DependencyProperty TooltipProperty;

        public static readonly DependencyProperty UnitProperty;

        /// <summary>
        /// Registered with no default value, so Value starts as null, meaning empty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        
        /// <summary>
        /// Stays null until OnApplyTemplate finds an ancestor container, so tooltips built earlier
        /// use the built-in English labels.
        /// </summary>
        private ILocalizationProvider localization;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DoubleInputField() {
            // Registration order matters only in that each property must exist before XAML sets
            // it; the callbacks read sibling properties through the instance, not this order.
            DecimalsProperty = DependencyProperty.Register("Decimals", typeof(int), typeof(DoubleInputField), new UIPropertyMetadata(3, new PropertyChangedCallback(OnDecimalsChanged)));
            TooltipProperty = DependencyProperty.Register("TooltipText", typeof(string), typeof(DoubleInputField), new UIPropertyMetadata(string.Empty));
            MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DoubleInputField), new UIPropertyMetadata(double.MinValue, new PropertyChangedCallback(OnMinimumChanged)));
            MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DoubleInputField), new UIPropertyMetadata(double.MaxValue, new PropertyChangedCallback(OnMaximumChanged)));
            ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(DoubleInputField), new UIPropertyMetadata(new PropertyChangedCallback(OnValueChanged)));
            FormatProperty = DependencyProperty.Register("Format", typeof(string), typeof(DoubleInputField), new UIPropertyMetadata("F0"));
            IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(DoubleInputField));
            UnitProperty = DependencyProperty.Register("Unit", typeof(object), typeof(DoubleInputField));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoubleInputField() {
            InitializeComponent();
        }
        
        public int Decimals {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (int)GetValue(DecimalsProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(DecimalsProperty, value);
            }
        }
        
        public string Format {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (string)GetValue(FormatProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(FormatProperty, value);
            }
        }
        
        public bool IsReadOnly {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (bool)GetValue(IsReadOnlyProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(IsReadOnlyProperty, value);
            }
        }
        
        public double Maximum {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (double)GetValue(MaximumProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(MaximumProperty, value);
            }
        }
        
        public double Minimum {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (double)GetValue(MinimumProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(MinimumProperty, value);
            }
        }
        
        public string TooltipText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (string)GetValue(TooltipProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(TooltipProperty, value);
            }
        }
        
        public object Unit {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return GetValue(UnitProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(UnitProperty, value);
            }
        }
        
        public double? Value {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (double?)this.GetValue(ValueProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.SetValue(ValueProperty, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeLocalizationProvider(IEventAggregator eventAggregator) {
            // Hard cast: a resource named locProvider of another type throws InvalidCastException,
            // while a missing resource just skips initialization.
            LocalizationProvider provider = (LocalizationProvider)(TryFindResource("locProvider"));
            if ((provider != null)) {
                provider.Initialize(eventAggregator, this);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // Walks up the visual tree for the first ILocalizationProviderContainer; with none
            // found, localization is reset to null.
            ILocalizationProviderContainer locContainer = WpfTreeStructureExplorer.GetFirstParentOfType<ILocalizationProviderContainer>(this);
            this.localization = ((locContainer != null) 
                        ? locContainer.Localization
                        : null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnDecimalsChanged(object sender, DependencyPropertyChangedEventArgs e) {
            DoubleInputField dInput = (sender as DoubleInputField);
            if ((dInput == null)) {
                return;
            }
            // Rounding in the tooltip uses Decimals, so the text must be rebuilt whenever
            // precision changes.
            dInput.UpdateTooltipText();
            dInput.Format = string.Format("", dInput.Decimals);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnMaximumChanged(object sender, DependencyPropertyChangedEventArgs e) {
            DoubleInputField dInput = (sender as DoubleInputField);
            if ((dInput == null)) {
                return;
            }
            dInput.UpdateTooltipText();
            // A null Value has nothing to check against the new bound.
            if ((dInput.Value.HasValue == false)) {
                return;
            }
            if ((e.NewValue is double)) {
                double newValue = ((double)(e.NewValue));
                double? value = dInput.Value;
                // Example: Value 12 and new Maximum 10 gives 12 > 10, so Value is cleared to null
                // rather than clamped to 10.
                if ((value.GetValueOrDefault() > newValue && value.HasValue)) {
                    dInput.Value = default(double?);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnMinimumChanged(object sender, DependencyPropertyChangedEventArgs e) {
            DoubleInputField dInput = sender as DoubleInputField;
            if ((dInput == null)) {
                return;
            }
            dInput.UpdateTooltipText();
            if ((dInput.Value.HasValue == false)) {
                return;
            }
            if ((e.NewValue is double)) {
                double newValue = ((double)(e.NewValue));
                double? value = dInput.Value;
                // Same rule as the maximum: Value 2 with new Minimum 5 is cleared to null, not
                // raised to 5.
                if ((value.GetValueOrDefault() < newValue && value.HasValue)) {
                    dInput.Value = default(double?);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnValueChanged(object sender, DependencyPropertyChangedEventArgs e) {
            DoubleInputField dInput = sender as DoubleInputField;
            if ((dInput == null)) {
                return;
            }
            // Setting Value to null below re-enters this callback with a null NewValue, which
            // fails this type test, so there is no recursion.
            if ((e.NewValue is double)) {
                double inputValue = ((double)(e.NewValue));
                if (double.IsNaN(inputValue)) {
                    // NaN is never stored; it is turned into the empty (null) value.
                    dInput.Value = default(double?);
                    return;
                }
                // The range test runs only when both bounds differ from their defaults. With only
                // Minimum = 0 set, a value of -5 is kept here, although OnMinimumChanged clears it
                // if the minimum changes later.
                if ((dInput.Minimum != double.MinValue) && (dInput.Maximum != double.MaxValue)) {
                    if ((inputValue < dInput.Minimum) || (inputValue > dInput.Maximum)) {
                        dInput.Value = default(double?);
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Only Return commits; other keys leave Value untouched until focus is lost.
            if ((e.Key != Key.Return)) {
                return;
            }
            if ((this.editBox != null)) {
                if ((this.editBox.IsReadOnly == false)) {
                    // Nullable Equals treats two nulls as equal, so an empty box over a null Value
                    // causes no assignment and no change callback.
                    if ((this.Value.Equals(this.editBox.Value) == false)) {
                        this.Value = this.editBox.Value;
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditBoxLostFocus(object sender, System.Windows.RoutedEventArgs e) {
            // Same commit rule as the Return handler, so leaving the box behaves like pressing
            // Return.
            if ((this.editBox != null)) {
                if ((this.editBox.IsReadOnly == false)) {
                    if ((this.Value.Equals(this.editBox.Value) == false)) {
                        this.Value = this.editBox.Value;
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTooltipText() {
            string max;
            string min;
            object translatedLabel = null;
            // GetTranslation's result is cast to string, so a non-string translation would throw.
            // A null or empty result falls back to the default label.
            if ((this.localization != null)) {
                translatedLabel = this.localization.GetTranslation("min.txt");
            }
            min = ((string)(translatedLabel));
            if (string.IsNullOrEmpty(min)) {
                min = "min.: ";
            }
            translatedLabel = null;
            if ((this.localization != null)) {
                translatedLabel = this.localization.GetTranslation("max.txt");
            }
            max = ((string)(translatedLabel));
            if (string.IsNullOrEmpty(max)) {
                max = "max.: ";
            }
            // Example: Min 0, Max 10.5, Decimals 0 gives "min.: 0     max.: 10", because
            // Math.Round rounds the midpoint to even. Math.Round also throws if Decimals is
            // outside 0 to 15.
            if ((this.Minimum != double.MinValue) && (this.Maximum != double.MaxValue)) {
                this.TooltipText = string.Format("{0}{1}     {2}{3}", min, System.Math.Round(this.Minimum, this.Decimals), max, System.Math.Round(this.Maximum, this.Decimals));
            }
            else if ((this.Minimum != double.MinValue)) {
                this.TooltipText = string.Format("{0}{1}", min, System.Math.Round(this.Minimum, this.Decimals));
            }
            else if ((this.Maximum != double.MaxValue)) {
                this.TooltipText = string.Format("{0}{1}", max, System.Math.Round(this.Maximum, this.Decimals));
            }
            else {
                // With neither bound set, the tooltip text is cleared to null rather than showing
                // sentinel extremes.
                this.TooltipText = null;
            }
        }
    }
}

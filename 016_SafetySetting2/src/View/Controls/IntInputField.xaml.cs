using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Editors;
using Core.Lib;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Wpf;
using Microsoft.Practices.Prism.PubSubEvents;

namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// Defines a custom input field based on Int32EditBox.
    /// </summary>
    public partial class IntInputField
    {
        #region Private Fields

        private ILocalizationProvider _localization;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the IntInputField class.
        /// </summary>
        public IntInputField()
        {
            InitializeComponent();
        }

        #endregion

        #region Dependency Properties

        #region DefaultValue Property

        /// <summary>
        /// Identifies the DefaultValue dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register(nameof(DefaultValue),
                typeof(int), typeof(IntInputField), new UIPropertyMetadata(int.MaxValue, OnDefaultValueChanged));

        /// <summary>
        /// Gets or sets a value indicating the default value.
        /// </summary>
        /// <value>An Int32 that indicates default value.</value>
        public int DefaultValue
        {
            // Registered default int.MaxValue means "no default value". OnDefaultValueChanged
            // skips the hint text for it.
            get { return (int)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        #endregion

        #region DefaultValueText Property

        /// <summary>
        /// Identifies the DefaultValueText dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultValueTextProperty =
            DependencyProperty.Register(nameof(DefaultValueText),
                typeof(string), typeof(IntInputField), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets a value indicating the default value as text.
        /// </summary>
        /// <value>A string that indicates default value as text.</value>
        public string DefaultValueText
        {
            get { return (string)GetValue(DefaultValueTextProperty); }
            set { SetValue(DefaultValueTextProperty, value); }
        }

        #endregion

        #region EventAggregator Property

        /// <summary>
        /// Gets the event aggregator instance.
        /// </summary>
        /// <value>
        /// The event aggregator instance.
        /// </value>
        public IEventAggregator EventAggregator { get; private set; }

        #endregion

        #region IsReadOnly Property

        /// <summary>
        /// Identifies the IsReadOnly dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly),
                typeof(bool), typeof(IntInputField), new UIPropertyMetadata(false));


        /// <summary>
        /// Gets or sets a value indicating whether it is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        #endregion

        #region Maximum Property

        /// <summary>
        /// Identifies the Maximum dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum),
                typeof(int), typeof(IntInputField), new UIPropertyMetadata(int.MaxValue, OnMaximumChanged));

        /// <summary>
        /// Gets or sets a value indicating the maximum value.
        /// </summary>
        /// <value>An Int32 that indicates the maximum value.</value>
        public int Maximum
        {
            // int.MaxValue is the "unbounded" sentinel. SetTooltip and OnValueChanged treat it as
            // no upper limit.
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        #endregion

        #region Minimum Property

        /// <summary>
        /// Identifies the Minimum dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum),
                typeof(int), typeof(IntInputField), new UIPropertyMetadata(int.MinValue, OnMinimumChanged));

        /// <summary>
        /// Gets or sets a value indicating the minimum value.
        /// </summary>
        /// <value>An Int32 that indicates the minimum value.</value>
        public int Minimum
        {
            // int.MinValue is the "unbounded" sentinel. SetTooltip and OnValueChanged treat it as
            // no lower limit.
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        #endregion

        #region TooltipText Property

        /// <summary>
        /// Identifies the TooltipText dependency property.
        /// </summary>
        public static readonly DependencyProperty TooltipProperty =
            DependencyProperty.Register(nameof(TooltipText),
                typeof(string), typeof(IntInputField), new UIPropertyMetadata(string.Empty));


        /// <summary>
        /// Gets or sets a value indicating the tooltip text.
        /// </summary>
        /// <value>A string that indicates tooltip text.</value>
        public string TooltipText
        {
            get { return (string)GetValue(TooltipProperty); }
            set { SetValue(TooltipProperty, value); }
        }

        #endregion

        #region Unit Property

        /// <summary>
        /// Identifies the Unit dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register(nameof(Unit),
                typeof(object), typeof(IntInputField), new UIPropertyMetadata(null));


        /// <summary>
        /// Gets or sets a value indicating the unit.
        /// </summary>
        /// <value>An object that indicates the unit.</value>
        public object Unit
        {
            get { return GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        #endregion

        #region Value Property

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value),
                typeof(int?), typeof(IntInputField), new UIPropertyMetadata(null, OnValueChanged));

        /// <summary>
        /// Gets or sets a value indicating the value.
        /// </summary>
        /// <value>An Int32 that indicates the value.</value>
        public int? Value
        {
            // Null means empty. Any value outside an active Minimum or Maximum is reset to null by
            // the change handlers.
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        #endregion

        #region Public Methods

        #region OnApplyTemplate

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The localization provider comes from the first ancestor that implements
            // ILocalizationProviderContainer, so it stays null until the template is applied
            // inside such a parent. SetTooltip and SetDefaultValueText then fall back to the fixed
            // StringConstants texts.
            _localization = Core.Lib.Wpf.WpfTreeStructureExplorer.GetFirstParentOfType<ILocalizationProviderContainer>(this)?.Localization;
        }

        #endregion

        /// <summary>
        /// Sets the default value text.
        /// </summary>
        public void SetDefaultValueText()
        {
            // A missing provider, a null translation or a blank translation all fall back to
            // StringConstants.ProposedValue.
            string defaultValueString = _localization?.GetTranslation(StringConstants.SetToDefaultValue);

            if (string.IsNullOrWhiteSpace(defaultValueString))
                defaultValueString = StringConstants.ProposedValue;

            // Unit is appended with no separator. Example: default 50 with Unit "ms" gives "<text>
            // 50ms".
            DefaultValueText = $"{defaultValueString} {DefaultValue}{Unit}";
        }

        /// <summary>
        /// Sets the tooltip.
        /// </summary>
        public void SetTooltip()
        {
            string min = null;

            if (_localization != null)
            {
                object value = _localization.GetTranslation(StringConstants.TheMinimumAllowedValueIs);
                min = (string)value;
            }

            // An empty translation falls back as well as a missing provider. Whitespace-only text
            // is kept here, unlike in SetDefaultValueText.
            if (string.IsNullOrEmpty(min))
            {
                min = StringConstants.ValidValueLiesBetween;
            }

            string max = null;

            if (_localization != null)
            {
                object value = _localization.GetTranslation(StringConstants.TheMaximumAllowedValueIs);
                max = (string)value;
            }

            if (string.IsNullOrEmpty(max))
            {
                max = StringConstants.AndLiesBetween;
            }

            // Only bounds that differ from their registered defaults are described. With neither
            // bound set, TooltipText is null, so no tooltip appears. Example: Minimum 0 and
            // Maximum 100 give "<min text> 0; <max text> 100".
            if (Minimum != int.MinValue && Maximum != int.MaxValue)
                TooltipText = $"{min} {Minimum}; {max} {Maximum}";
            else if (Minimum != int.MinValue && Maximum == int.MaxValue)
                TooltipText = $"{min} {Minimum}.";
            else if (Minimum == int.MinValue && Maximum != int.MaxValue)
                TooltipText = $"{max} {Maximum}.";
            else TooltipText = null;
        }

        #endregion

        #region Private Methods

        #region Static Methods

        /// <summary>
        /// Runs only when DefaultValue changes. The hint text is rebuilt only while Value holds a
        /// number and the new default is not int.MaxValue, the registered default that means "no
        /// default". Otherwise DefaultValueText keeps its previous text.
        /// </summary>
        private static void OnDefaultValueChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var field = d as IntInputField;

            if (field == null)
                return;

            var value = field.Value;

            if (value.HasValue && e.NewValue is int && (int)e.NewValue != int.MaxValue)
                field.SetDefaultValueText();
        }

        private static void OnMaximumChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var field = d as IntInputField;

            if (field == null)
                return;

            // The tooltip is rebuilt before the range check so it reflects the new limit even when
            // the value is then cleared.
            field.SetTooltip();

            var value = field.Value;

            // A tighter Maximum clears a value above it instead of clamping it. Example: Value 120
            // with Maximum lowered to 100 becomes null. Lowering Maximum to int.MaxValue never
            // clears, because no int exceeds it.
            if (value.HasValue && e.NewValue is int && value > (int)e.NewValue)
                field.Value = null;
        }

        private static void OnMinimumChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var field = d as IntInputField;

            if (field == null)
                return;

            field.SetTooltip();

            var value = field.Value;

            // A raised Minimum clears a value below it. Example: Value 5 with Minimum raised to 10
            // becomes null.
            if (value.HasValue && e.NewValue is int && value < (int)e.NewValue)
                field.Value = null;
        }

        private static void OnValueChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var field = d as IntInputField;

            if (field == null || e.NewValue == null)
                return;

            int v;

            // Value is typed int?, so a boxed int normally arrives here. The TryParse branch only
            // handles values whose runtime type cannot be cast; a value that fails to parse is
            // cleared.
            if (e.NewValue.GetType().IsCastableTo(typeof(int)))
                v = (int)e.NewValue;
            else if (!int.TryParse(e.NewValue.ToString(), out v))
            {
                field.Value = null;
                return;
            }

            // int.MaxValue and int.MinValue mean "no limit", so a bound still at its registered
            // default is never enforced. A value outside an active bound is cleared to null rather
            // than clamped. Setting null re-enters this handler and returns at the null check, so
            // the clearing does not loop.
            if (v > field.Maximum && field.Maximum != int.MaxValue || v < field.Minimum && field.Minimum != int.MinValue)
                field.Value = null;
        }

        #endregion

        #region On

        private void EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Update Value if Enter is pressed
            if (e.Key == Key.Return)
            {
                // The inner editor is bound OneWay, so typed text reaches Value only through this
                // handler or through LostFocus. The equality check avoids raising OnValueChanged
                // when nothing was edited. An out-of-range entry is assigned and then cleared by
                // OnValueChanged.
                if (editBox != null)
                    if (!editBox.IsReadOnly)
                        if (!object.Equals(editBox.Value, Value))
                            Value = editBox.Value;
            }
        }

        /// <summary>
        /// Commits the edit when focus leaves the field, under the same rules as pressing Enter, so
        /// an edit is not lost when the user tabs away.
        /// </summary>
        private void EditBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Update Value after focus on textbox was lost
            if (editBox != null)
                if (!editBox.IsReadOnly)
                    if (!object.Equals(editBox.Value, Value))
                        Value = editBox.Value;
        }

        #endregion

        #endregion
    }
}

// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>Keeps an edit box's Text and its nullable Value in step: typed text that does not parse gives null.</summary>
    internal static class EditBoxValue
    {
        private static bool syncing;

        public static DependencyProperty Register<T>(Type owner) where T : struct =>
            DependencyProperty.Register("Value", typeof(T?), owner, new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => Show((TextBox)d, e.NewValue)));

        public static void Show(TextBox box, object value)
        {
            if (syncing)
                return;
            syncing = true;
            string format = (box as DoubleEditBox)?.Format;
            box.Text = value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
            syncing = false;
        }

        public static void Read<T>(TextBox box, DependencyProperty property) where T : struct
        {
            if (syncing)
                return;
            object value = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(box.Text))
                    value = (T)Convert.ChangeType(box.Text.Trim(), typeof(T), CultureInfo.CurrentCulture);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            syncing = true;
            box.SetCurrentValue(property, value);
            syncing = false;
        }
    }

    public class DoubleEditBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = EditBoxValue.Register<double>(typeof(DoubleEditBox));

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>Numeric format string used to show Value, e.g. "#.00".</summary>
        public string Format { get; set; }

        /// <summary>
        /// Minimum and Maximum are only stored here; nothing clamps Value or the typed text to
        /// them, whereas Actipro's edit boxes keep the value within this range.
        /// </summary>
        public double Minimum { get; set; } = double.MinValue;

        public double Maximum { get; set; } = double.MaxValue;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditBoxValue.Read<double>(this, ValueProperty);
        }
    }

    public class Int32EditBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = EditBoxValue.Register<int>(typeof(Int32EditBox));

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditBoxValue.Read<int>(this, ValueProperty);
        }
    }

    public class DateTimeEditBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = EditBoxValue.Register<DateTime>(typeof(DateTimeEditBox));

        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditBoxValue.Read<DateTime>(this, ValueProperty);
        }
    }

    /// <summary>A text box whose Value is its text; the mask is kept but not enforced.</summary>
    public class MaskedTextBox : TextBox
    {
        public string Mask { get; set; }

        public object Value
        {
            get => Text;
            set => Text = Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}

/*
 * Header row for an I/O group box that exposes three dependency properties: an edit command, the
 * dock side of the value heading, and which heading text to show. Text comes from the shared
 * localization service. It is looked up on construction, on each UpdateLanguage call, and whenever
 * ValueHeading changes. If no localization service exists, the texts are left as they are.
 * Changing HeadingPosition sets the DockPanel dock of the Value element, and validation callbacks
 * reject enum values that are not defined.
 */
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Components
{
    public partial class IOGroupBoxHeaderRow : UserControl
    {
        /// <summary>
        /// The member name is appended to a translation key, so Status looks up
        /// "Panel.Monitoring.Area.Column.Status".
        /// </summary>
        public enum Heading
        {
            Status,
            Value
        }

        public static readonly DependencyProperty EditCommandProperty = DependencyProperty.Register("EditCommand", typeof(DelegateCommand), typeof(DCS880_Assistant.View.Components.IOGroupBoxHeaderRow), new FrameworkPropertyMetadata(null, OnEditCommandPropertyChanged));

        /// <summary>
        /// Defaults to Dock.Left, and values outside the Dock enum fail validation before they are
        /// stored.
        /// </summary>
        public static readonly DependencyProperty HeadingPositionProperty = DependencyProperty.Register("HeadingPosition", typeof(Dock), typeof(DCS880_Assistant.View.Components.IOGroupBoxHeaderRow), new FrameworkPropertyMetadata(Dock.Left, OnHeadingPositionPropertyChanged), OnValidateHeadingPositionPropertyValue);

        /// <summary>
        /// Defaults to Heading.Value, so the key used is "Panel.Monitoring.Area.Column.Value" until
        /// it is changed.
        /// </summary>
        public static readonly DependencyProperty ValueHeadingProperty = DependencyProperty.Register("ValueHeading", typeof(Heading), typeof(DCS880_Assistant.View.Components.IOGroupBoxHeaderRow), new FrameworkPropertyMetadata(Heading.Value, OnValueHeadingPropertyChanged), OnValidateValueHeadingPropertyValue);

        public DelegateCommand EditCommand
        {
            get
            {
                return (DelegateCommand)GetValue(EditCommandProperty);
            }
            set
            {
                SetValue(EditCommandProperty, value);
            }
        }

        public Dock HeadingPosition
        {
            get
            {
                return (Dock)GetValue(HeadingPositionProperty);
            }
            set
            {
                SetValue(HeadingPositionProperty, value);
            }
        }

        public Heading ValueHeading
        {
            get
            {
                return (Heading)GetValue(ValueHeadingProperty);
            }
            set
            {
                SetValue(ValueHeadingProperty, value);
            }
        }

        public IOGroupBoxHeaderRow()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the named Value and Edit elements already
            // exist when their texts are set.
            UpdateLanguage();
        }

        public void UpdateLanguage()
        {
            var localization = Core.Lib.Utils.FactoryInstanceContainer.Localization;
            if (localization == null)
            {
                return;
            }

            // The enum name forms the key suffix, so Heading.Status gives a key ending in
            // "Column.Status".
            Value.Text = localization.Translate("Panel.Monitoring.Area.Column." + ValueHeading);
            Edit.Content = localization.Translate("Generic.Edit");
        }

        private static void OnEditCommandPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (IOGroupBoxHeaderRow)d;
            owner.EditCommand = (DelegateCommand)e.NewValue;
        }

        private static void OnHeadingPositionPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (IOGroupBoxHeaderRow)d;
            var newValue = (Dock)e.NewValue;
            owner.HeadingPosition = newValue;
            // Only the attached Dock value of the Value element changes, and it takes effect when
            // that element sits in a DockPanel.
            DockPanel.SetDock(owner.Value, newValue);
        }

        private static void OnValueHeadingPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            IOGroupBoxHeaderRow owner = (IOGroupBoxHeaderRow)d;
            var newValue = (Heading)e.NewValue;
            owner.ValueHeading = newValue;
            var localization = Core.Lib.Utils.FactoryInstanceContainer.Localization;
            if (localization == null)
            {
                return;
            }
            // Only the heading text is refreshed here, while the Edit label is set only by
            // UpdateLanguage.
            owner.Value.Text = localization.Translate("Panel.Monitoring.Area.Column." + newValue);
        }

        private static bool OnValidateHeadingPositionPropertyValue(object value)
        {
            // Dock.IsDefined resolves to Enum.IsDefined, so a cast such as (Dock)7 fails
            // validation and SetValue throws.
            return Dock.IsDefined(typeof(Dock), value);
        }

        private static bool OnValidateValueHeadingPropertyValue(object value)
        {
            // Only Status and Value pass, so a number cast to Heading is rejected before any
            // translation key is built from it.
            return IOGroupBoxHeaderRow.Heading.IsDefined(typeof(IOGroupBoxHeaderRow.Heading), value);
        }
    }
}

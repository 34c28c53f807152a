/*
 * Supplies WPF styles and cell templates for wizard data grids and text. Styles come from two
 * sources: named application resources, picked by heading level, and XAML markup built at runtime
 * with the caller's binding path and parsed through the injected XAML loader. The provider owns
 * that loader and releases it on Dispose, after which the Create methods can no longer parse
 * anything.
 */
namespace Core.CustomWizard.Providers
{
    using Interfaces;
    using Lib.Xaml;
    using Models;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    internal class WizardStylesProvider : IWizardStylesProvider, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Owned by this provider. It is disposed and cleared in Dispose, so the Create methods
        /// must not be called after disposal.
        /// </summary>
        private IXamlLoader _xamLoader;

        public WizardStylesProvider(IXamlLoader xamLoader)
        {
            _xamLoader = xamLoader;
        }

        public string PageBackgroundName => "LauncherPageBackgroundBrush";

        public string PageForegroundName => "LauncherPageForegroundBrush";

        public Style CreateDataGridComboBoxColumnStyle(string binding)
        {
            // Each Create method returns null for a null or empty binding instead of building
            // markup.
            if (string.IsNullOrEmpty(binding))
            {
                return null;
            }

            string resource = @"Wizard/WizardComponentHelpers/ConditionEditor/DataGridRoleComboBoxColumnStyle.xaml";
            Type selector = typeof(ActiproSoftware.Windows.Controls.Wizard.WizardPage);

            // The binding becomes a folder in the pack URI. For example, "Role" gives
            // ".../ConditionEditor/Role/Wizard/.../DataGridRoleComboBoxColumnStyle.xaml:WizardPage".
            string resourceId = $@"pack://application:,,,/SomeRepairGui;component/Wizard/WizardComponentHelpers/ConditionEditor/{binding}/{resource}:{selector.Name}";

            ParserContext context = _xamLoader.CreateContext(selector, resource, "ActiproSoftware.Wizard.Wpf");

            // The "as" cast yields null when the loaded object is not a Style, rather than
            // throwing.
            return _xamLoader.Load(resourceId, context) as Style;
        }

        public DataTemplate CreateDateTimeCellEditingTemplate(string binding)
        {
            if (string.IsNullOrEmpty(binding))
            {
                return null;
            }

            Type selector = typeof(DatePicker);
            // The binding is inserted into the markup unescaped, so it must be a valid binding
            // path. For example, "Start" yields a DatePicker with SelectedDate="{Binding Start}".
            string template = $@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""> 
            <{selector.Name} SelectedDate=""{{Binding {binding}}}""/> 
            </DataTemplate>";

            return _xamLoader.Load(template, _xamLoader.CreateDefaultContext()) as DataTemplate;
        }

        public DataTemplate CreateNumericCellEditingTemplate(string binding)
        {
            if (string.IsNullOrEmpty(binding))
            {
                return null;
            }

            string prefix = "Editors";
            Type selector = typeof(ActiproSoftware.Windows.Controls.Editors.DoubleEditBox);
            string template = $@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""> 
            <{prefix}:{selector.Name} Value=""{{Binding {binding}}}"" Format=""#.00""/> 
            </DataTemplate>";

            // The context receives the same "Editors" prefix used in the markup, together with the
            // editor assembly name, so that the prefixed element can be resolved. The "#.00"
            // format always shows two decimal places.
            ParserContext context = _xamLoader.CreateContext(selector, prefix, "ActiproSoftware.Editors.Wpf");

            return _xamLoader.Load(template, context) as DataTemplate;
        }

        public DataTemplate CreateTextBlockCellTemplate(string binding, string stringFormat)
        {
            if (string.IsNullOrEmpty(binding))
            {
                return null;
            }

            Type selector = typeof(TextBlock);
            // With binding "Cost" and stringFormat "N2", this gives Text="{Binding Cost,
            // StringFormat=N2}". An empty format leaves the binding plain.
            string properties = string.IsNullOrEmpty(stringFormat) ?
                $@"Text=""{{Binding {binding}}}""" :
                $@"Text=""{{Binding {binding}, StringFormat={stringFormat}}}""";
            string template = $@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""> 
            <{selector.Name} {properties}/> 
            </DataTemplate>";

            return _xamLoader.Load(template, _xamLoader.CreateDefaultContext()) as DataTemplate;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public Style GetDataGridCellStyle(HeadingLevels level)
        {
            return GetResource(GetDataGridCellStyleResourceName(level)) as Style;
        }

        public Style GetDataGridColumnHeaderStyle(HeadingLevels level)
        {
            return GetResource(GetDataGridColumnHeaderStyleResourceName(level)) as Style;
        }

        public Style GetElementStyle()
        {
            return GetResource("WizardComponents_ElementStyle") as Style;
        }

        public Style GetTextBlockStyle(HeadingLevels level)
        {
            return GetResource(GetTextBlockStyleResourceName(level)) as Style;
        }

        protected static object GetResource(string resourceName)
        {
            // Needs Application.Current to be set. TryFindResource returns null for a missing key,
            // so the Get methods return null instead of throwing.
            return string.IsNullOrEmpty(resourceName) ? null : Application.Current.TryFindResource(resourceName);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless.
            if (_disposed)
            {
                return;
            }

            // When disposing is false, the loader is left alone and only the flag is set.
            if (disposing && _xamLoader != null)
            {
                _xamLoader.Dispose();
                _xamLoader = null;
            }

            _disposed = true;
        }

        private static string GetDataGridCellStyleResourceName(HeadingLevels level)
        {
            // Any level other than SubHeader or Header, including unnamed enum values, falls to
            // the default style name. The two sibling methods below follow the same rule.
            switch (level)
            {
                case HeadingLevels.SubHeader: return "WizardComponents_CellStyles_SubHeader";
                case HeadingLevels.Header: return "WizardComponents_CellStyles_Header";
                default: return "WizardComponents_DataGridCellStyle";
            }
        }

        private static string GetDataGridColumnHeaderStyleResourceName(HeadingLevels level)
        {
            switch (level)
            {
                case HeadingLevels.SubHeader: return "WizardComponents_HeaderCellStyles_SubHeader";
                case HeadingLevels.Header: return "WizardComponents_HeaderCellStyles_Header";
                default: return "WizardComponents_DataGridCellStyle_Header";
            }
        }

        private static string GetTextBlockStyleResourceName(HeadingLevels level)
        {
            switch (level)
            {
                case HeadingLevels.SubHeader: return "WizardComponents_TextStyles_SubHeader";
                case HeadingLevels.Header: return "WizardComponents_TextStyles_Header";
                default: return "WizardComponents_TextBox";
            }
        }
    }
}

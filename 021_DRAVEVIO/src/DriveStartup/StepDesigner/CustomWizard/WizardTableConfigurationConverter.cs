/*
 * Converts a wizard component whose configuration is a data grid into a table configuration for
 * the wizard engine, with one column configuration per named grid column. Create copies the table
 * settings, resolves each data binding through the supplied converter, and calls
 * CreateConfiguration to pick each column's control type before adding captions, bindings and
 * editability.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard
{
    using System.Linq;
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using global::Core.CustomWizard.Models;
    using DriveConnectivity.Api.Parameters;

    public class WizardTableConfigurationConverter : IWizardTableConfigurationConverter
    {
        public WizardTableConfiguration Create(IWizardComponent component, ICustomWizardDataBindingConverter converter)
        {
            var c = !(component is null) ? component.Config as DataGridViewConfig : null;
            // A null component, a config that is not a DataGridViewConfig, or a null converter all
            // give the shared Empty configuration instead of throwing.
            if (c is null || converter is null) return WizardTableConfiguration.Empty;
            // When the enabled flag holds no value, the table is treated as editable.
            var e = new WizardTableConfiguration(c.Id)
            {
                Type = WizardControlTypes.Table,
                HeadingLevel = HeadingLevels.SubHeader,
                Caption = c.TranslatedDisplayName,
                IsEditable = c.enabled.Value ?? true,
                IsMandatory = c.ValueRequired
            };

            // The converter's tuple maps in order to data source, data target and auto-fill flag;
            // the same mapping is reused for each column.
            var f = converter.Convert(c.DataBinding);
            e.DataSource = f.Item1;
            e.DataTarget = f.Item2;
            e.IsAutoFill = f.Item3;
            e.PrintingSettings.AddToReport = c.AddToReport;
            e.PrintingSettings.OmitIfEmpty = c.OmitIfEmpty;
            e.PrintingSettings.BlankLineAfter = c.BlankLineAfter;
            e.PrintingSettings.PageBreakAfter = c.PageBreakAfter;

            var i = 0;
            foreach (var column in c.DCWizardColumns)
            {
                // Unnamed columns are skipped without using up a position, so columns named A,
                // blank, B get positions 0 and 1.
                if (string.IsNullOrEmpty(column?.Name)) continue;
                var t = CreateConfiguration(column, i);
                t.Caption = column.Name;
                f = converter.Convert(column.DataBinding);
                t.DataSource = f.Item1;
                t.DataTarget = f.Item2;
                t.IsAutoFill = f.Item3;
                t.IsEditable = column.Enabled;
                e.Columns.Add(t);
                i++;
            }

            return e;
        }

        protected internal static WizardTableColumnConfiguration CreateConfiguration(DCWizardGridViewColumnConfig column, int position)
        {
            // Create never passes null here, but other callers get null back.
            if (column is null) return null;

            var type = column.Type;
            if (type == DRAVEVIO.Model.Configuration.DCWizardDataGridViewColumnType.CheckBox)
            {
                return new WizardTableColumnConfiguration(position) { Type = WizardControlTypes.CheckBox };
            }

            if (type == DRAVEVIO.Model.Configuration.DCWizardDataGridViewColumnType.DropDown)
            {
                var c = new WizardTableDropDownColumnConfiguration(position);
                foreach (var value in column.PossibleValues)
                {
                    // The first entry wins among duplicate ids differing only in case, so "a" then
                    // "A" keeps only "a".
                    if (c.PossibleValues.Any(x => string.Equals(x.Id, value.Value, System.StringComparison.OrdinalIgnoreCase))) continue;
                    c.PossibleValues.Add(new WizardPossibleValue(value.Value, value.Name));
                }
                return c;
            }

            switch (type)
            {
                case DRAVEVIO.Model.Configuration.DCWizardDataGridViewColumnType.Numeric:
                    return new WizardTableColumnConfiguration(position) { Type = WizardControlTypes.Numeric };
                case DRAVEVIO.Model.Configuration.DCWizardDataGridViewColumnType.Date:
                    return new WizardTableColumnConfiguration(position) { Type = WizardControlTypes.DateTime };
                // Any other column type falls back to a text control.
                default:
                    return new WizardTableColumnConfiguration(position) { Type = WizardControlTypes.Text };
            }
        }
    }
}

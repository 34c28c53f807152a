/*
 * An auto-sizing group box that lists a parameter's name, minimum, maximum and unit as label pairs
 * in a two-column table. Assigning Parameter rebuilds the rows at once through
 * InitializeComponentText, which also re-translates the captions.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Shows a parameter's properties (name, minimum, maximum, unit), each value written through
    /// <see cref="DisplayFormat"/>.
    /// </summary>
    public class ParameterPropertiesBox : GroupBox, IComponentTextInitialization
    {
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        private IParameter parameter;

        public ParameterPropertiesBox()
        {
            AutoSize = true;
            Controls.Add(table);
        }

        /// <summary>Format of each shown value, <c>{0}</c> being the value.</summary>
        public virtual string DisplayFormat { get; set; } = "{0}";

        public virtual IParameter Parameter
        {
            get { return parameter; }
            set { parameter = value; InitializeComponentText(); }
        }

        public virtual void InitializeComponentText()
        {
            // Clearing first stops repeated calls from stacking rows. With no parameter, the table
            // stays empty.
            table.Controls.Clear();
            if (parameter == null)
                return;
            AddRow("Name", parameter.Name);
            AddRow("Min", parameter.Min);
            AddRow("Max", parameter.Max);
            AddRow("Unit", parameter.Unit);
        }

        private void AddRow(string translationId, string value)
        {
            // With two columns the table fills row by row, so the caption lands on the left and
            // its value on the right.
            table.Controls.Add(new Label { AutoSize = true, Text = Translator.Translate(translationId) });
            // A DisplayFormat of "[{0}]" with value "10" shows "[10]", and a null format falls
            // back to "{0}". A changed format shows only after the next rebuild, because the
            // property setter does not call one.
            table.Controls.Add(new Label { AutoSize = true, Text = string.Format(DisplayFormat ?? "{0}", value) });
        }
    }
}

/*
 * Hosts child wizard components in a grid panel and keeps each child's row, column and span
 * values, and the grid's row and column style strings in the config, in step with that panel.
 * Configuration defaults set in the constructor reach the panel through InitializeFromConfig, and
 * InitializeControl then subscribes to the panel's count and collection change events. AddControl
 * places each child and applies its spans. After Display clears _isInitialized, the next Hide or
 * serialization reads every child's position back from the panel. Changes to the row or column
 * count rewrite both style strings in the config.
 */
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;


namespace DRAVEVIO.DriveStartup.Components
{
    [ComponentConfigurator(typeof(DsGridLayoutConfigurator))]
    public class DsGridLayout : DsGenericComponent<DRAVEVIO.DriveStartup.Controls.TableLayoutPanel, DsGridLayoutConfig>
    
    {
        /// <summary>
        /// Starts true and is cleared by Display; while it is false, Hide and Serialize first copy
        /// the panel's layout back into the children, and UpdateChildComponentsLayout sets it true
        /// again.
        /// </summary>
        private bool _isInitialized;

        public DsGridLayout()
        {
            _isInitialized = true;
            Config.AutoScroll = true;
            Config.Dock = DockStyle.Fill;
            Config.Mode = ControlMode.Write;
        }

        /// <summary>
        /// The grid carries no value of its own: the getter yields an empty string and assignments
        /// are dropped.
        /// </summary>
        public override string Value
        {
            get { return String.Empty; } 
            set { }
        }

        public override bool ValueRequired { get { return false; } }

        /// <summary>
        /// A child with both Row and Column set (neither is -1) goes into that exact cell;
        /// otherwise placement is left to the base class. Spans are applied in both cases.
        /// </summary>
        public override void AddControl(IWizardComponent component)
        {
            if (component.Row != -1 && component.Column != -1)
            {
                Control.Controls.Add((Control)component.Control, component.Column, component.Row);
            }
            else
            {
                base.AddControl(component);
            }

            ApplySpans(component);
        }

        public override void Display()
        {
            base.Display();
            // Cleared after display so that later edits in the panel are read back before hiding
            // or serializing.
            _isInitialized = false;
        }
        public override void Hide()
        {
            if (!_isInitialized)
            {
                UpdateChildComponentsLayout();
            }

            base.Hide();
        }

        protected internal override void OnChildComponentAdded(IWizardComponent component)
        {
            base.OnChildComponentAdded(component);
            // Only in design mode does adding a child grow the configured row list to fit the
            // children's spans.
            if (IsDesignMode)
            {
                UpdateSpans();
            }
        }

        /// <summary>
        /// Each child displays itself; the grid adds nothing around that call.
        /// </summary>
        protected override void DisplaySubComponents()
        {
            ChildComponents.ForEach(c => c.Display());
        }

        protected override void InitializeControl()
        {
            base.InitializeControl();

            AssignEventHandlers();
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            // The panel takes its row and column definitions straight from the config strings, so
            // those strings must use the same format that GetRowsStyles and GetColumnsStyles
            // produce.
            Control.Columns = Config.Columns;
            Control.Rows = Config.Rows;
            Control.AutoScroll = Config.AutoScroll;
            Control.Padding = new Padding(10);
            Control.AutoSize = true;
        }

        /// <summary>
        /// Encodes each column style as a token joined by spaces: an absolute width becomes its
        /// integer value, a percent width becomes the integer followed by '#', and auto size
        /// becomes "*#". Widths are truncated, so Absolute 120, Percent 33.7 and AutoSize give "120
        /// 33# *#".
        /// </summary>
        private string GetColumnsStyles()
        {
            var columnsStyles = new List<string>();

            Control.ColumnStyles.Cast<ColumnStyle>().ToList()
                                .ForEach(f =>
                                {
                                    if (f.SizeType == SizeType.Absolute)
                                        columnsStyles.Add($"{(int)f.Width}");
                                    else if (f.SizeType == SizeType.Percent)
                                        columnsStyles.Add($"{(int)f.Width}#");
                                    else if (f.SizeType == SizeType.AutoSize)
                                        columnsStyles.Add("*#");
                                });
            return String.Join(" ", columnsStyles.ToArray());
        }

        /// <summary>
        /// Uses the same token format as GetColumnsStyles, applied to row heights.
        /// </summary>
        private string GetRowsStyles()
        {
            var rowsStyles = new List<string>();

            Control.RowStyles.Cast<RowStyle>().ToList()
                             .ForEach(f =>
                             {
                                 if (f.SizeType == SizeType.Absolute)
                                     rowsStyles.Add($"{(int)f.Height}");
                                 else if (f.SizeType == SizeType.Percent)
                                     rowsStyles.Add($"{(int)f.Height}#");
                                 else if (f.SizeType == SizeType.AutoSize)
                                     rowsStyles.Add("*#");
                             });
            return String.Join(" ", rowsStyles.ToArray());
        }

        private void AssignEventHandlers()
        {
            Control.OnColumnsCountChange += TableLayoutPanel_OnColumnsCountChange;
            Control.OnRowsCountChange += TableLayoutPanel_OnRowsCountChange;
            Control.OnControlsCollectionChange += TableLayoutPanel_OnControlsCollectionChange;
        }
        void TableLayoutPanel_OnControlsCollectionChange(object sender, EventArgs e)
        {
            // Collection changes that happen before the control exists are skipped, since there is
            // no panel position to read yet.
            if (IsControlCreated)
            {
                UpdateChildComponentsLayout();
            }
        }

        /// <summary>
        /// Copies each child's actual cell and spans from the panel back onto the component, so its
        /// Row, Column, RowSpan and ColumnSpan reflect edits made in the panel.
        /// </summary>
        private void UpdateChildComponentsLayout()
        {
           
            foreach (var subComponent in ChildComponents)
               {
                   var rowSpan = Control.GetRowSpan((Control)subComponent.Control);
                   var colSpan = Control.GetColumnSpan((Control)subComponent.Control);
                   var column = Control.GetColumn((Control)subComponent.Control);
                   var row = Control.GetRow((Control)subComponent.Control);

                   subComponent.Row = row;
                   subComponent.Column = column;

                   subComponent.RowSpan = rowSpan;
                   subComponent.ColumnSpan = colSpan;
               }

            _isInitialized = true;
        }

        /// <summary>
        /// Appends auto-size rows until the row count equals the sum of all children's row spans.
        /// For example, with spans 1, 2 and 1 (total 4) and Rows "50# *#" (2 rows), two entries are
        /// added, giving "50# *# *# *#". If Rows is empty, the first token gets no leading space.
        /// If the sum is not above the current count, Rows is left unchanged.
        /// </summary>
        private void UpdateSpans()
        {
            var totalRowSpan = ChildComponents.Sum(c => c.RowSpan);
            int currentAmountOfRows = 0;

            if (!string.IsNullOrEmpty(Config.Rows))
            {
                // Existing rows are counted by splitting on spaces or commas, while entries are
                // appended with a space separator.
                currentAmountOfRows = Config.Rows.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }

            string rows = Config.Rows;

            for (var remainingRows = totalRowSpan - currentAmountOfRows; remainingRows > 0; remainingRows--)
            {
                if (!string.IsNullOrEmpty(rows))
                    rows = string.Concat(rows, " ");

                rows = string.Concat(rows, "*#");
            }

            Config.Rows = rows;
        }

        /// <summary>
        /// Called after every placement, so a child's RowSpan and ColumnSpan always reach the
        /// panel.
        /// </summary>
        private void ApplySpans(IWizardComponent component)
        {
            Control.SetRowSpan((Control)component.Control, component.RowSpan);
            Control.SetColumnSpan((Control)component.Control, component.ColumnSpan);
        }
        void TableLayoutPanel_OnColumnsCountChange(object sender, EventArgs e)
        {
            UpdateStyles();
        }

        void TableLayoutPanel_OnRowsCountChange(object sender, EventArgs e)
        {
            UpdateStyles();
        }

        /// <summary>
        /// Rebuilds both style strings from the panel, passes them to the panel's internal
        /// representation, and stores them in the config so that a later InitializeFromConfig
        /// reproduces the same grid.
        /// </summary>
        private void UpdateStyles()
        {
            string rowsStyles = GetRowsStyles();
            string columnstyles = GetColumnsStyles();

            if (rowsStyles == "^[*]#( [*]#)*$")
                rowsStyles = "*";

            if (columnstyles == "^[*]#( [*]#)*$")
                columnstyles = "*";

            Control.SetRowsColumnsInternalRepresentation(rowsStyles, columnstyles);
            Config.Rows = rowsStyles;
            Config.Columns = columnstyles;
        }

        /// <summary>
        /// Serializes a grid through the shared XML configurator, but first refreshes the
        /// children's layout from the panel.
        /// </summary>
        internal class DsGridLayoutConfigurator : XmlWizardComponentConfigurator<WizardComponent>
        {
            public DsGridLayoutConfigurator(IExpressionEvaluator expressionEvaluator,
                IDSLoggerManager loggerManager,
                IEnumerable<IConditionSerializer> conditionsSerializers)
                : base(expressionEvaluator, loggerManager, conditionsSerializers)
            {

            }
            public override System.Xml.Linq.XElement Serialize(IWizardComponent component, System.Xml.Linq.XElement parent, System.Xml.Linq.XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
            {
                var dsTableLayout = (DsGridLayout)component;

                // Children moved in the panel since the last Display would otherwise be written
                // with stale row, column and span values.
                if (!dsTableLayout._isInitialized)
                    dsTableLayout.UpdateChildComponentsLayout();

                return base.Serialize(component, parent, document, typeDescriptionProvider);
            }
        }
    }
}

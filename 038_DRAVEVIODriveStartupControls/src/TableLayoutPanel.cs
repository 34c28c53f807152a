using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using System;
using System.Text.RegularExpressions;
using RowStyle = System.Windows.Forms.RowStyle;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using ToolTip = DRAVEVIO.DriveStartup.Forms.ToolTip;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Custom TableLayout panel.
    /// Provides:
    /// - Rows and Columns which allow us to specify as user-specified string
    /// (e.g. for a 2 column by 3 row panel)
    /// "50%,50%"
    /// "AutoSize, AutoSize, 20"
    /// </summary>
    [ToolboxBitmap(typeof(DRAVEVIO.DriveStartup.Forms.TableLayoutPanel), "Resources.DRAVEVIO.DriveStartup.Forms.TableLayoutPanel.bmp")]
    public class TableLayoutPanel : DRAVEVIO.DriveStartup.Forms.TableLayoutPanel, ITooltipControl
    {
        /// <summary>
        /// Accepts digits and dots followed by any number of percent signs, e.g. "20" or "50%".
        /// </summary>
        private static readonly Regex SizeRegex = new Regex(@"^[0-9\.]+%*$");

        /// <summary>
        /// Owns the tooltip component so it is disposed along with the container.
        /// </summary>
        private IContainer containerComponents = null; //needed for .NET ToolTip
        private string columnsValue = null;
        private System.ComponentModel.Design.IComponentChangeService _changeService = null;
        private string rowsValue = null;
        private ToolTip _toolTip;

        /// <summary>
        /// Event raised when number of columns is changed. Supposed to be used
        /// in design time
        /// </summary>
        public virtual event EventHandler OnColumnsCountChange = delegate { };

        /// <summary>
        /// Event raised when the controls collection is changed. Supposed to be used
        /// in design time
        /// </summary>
        public virtual event EventHandler OnControlsCollectionChange = delegate { };
        
        /// <summary>
        /// Event raised when number of rows is changed. Supposed to be used
        /// in design time
        /// </summary>
        public virtual event EventHandler OnRowsCountChange = delegate { };

        /// <summary>
        /// Constructor
        /// </summary>
        public TableLayoutPanel() : base()
        {
            containerComponents = new Container();
            _toolTip = new ToolTip(this.containerComponents);
        }

        /// <summary>
        /// Comma separated list of column sizes
        /// e.g. "AutoSize,20,50%,75%"
        /// </summary>
        public virtual string Columns
        {
            set
            {
                // Null or empty text keeps the current columns rather than clearing them.
                if (string.IsNullOrEmpty(value))
                    return;

                // The same text is ignored, so styles are rebuilt only on a real change; a format
                // error below still leaves the new text stored.
                if (columnsValue != value)
                {
                    columnsValue = value;

                    // Each comma starts a new column, so "AutoSize,20,50%" gives three columns; an
                    // empty entry such as in "20,,30" fails float.Parse and throws.
                    var columns = value.Split(new []{','});
                    // ColumnCount is set before the styles are rebuilt so there is one style per
                    // column, in order.
                    ColumnCount = columns.Length;
                    this.ColumnStyles.Clear();
                    for (int i = 0; i < columns.Length; ++i)
                    {
                        string column = columns[i].Trim();
                        // Any entry beginning with "AutoSize" counts, so "AutoSizeX" is also
                        // auto-sized; a trailing "%" gives a percent, e.g. "50%" becomes 50.
                        if (column.StartsWith("AutoSize"))
                            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                        else if (column.EndsWith("%"))
                            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, float.Parse(column.Remove(column.Length - 1))));
                        else   // suppose that size can only be either AutoSzie or length in pixels
                            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, float.Parse(column)));
                    }
                }
            }
            get
            {
                return columnsValue;
            }
        }

        public virtual string Rows
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                if (rowsValue != value)
                {
                    rowsValue = value;

                    // Same format and rules as Columns: "AutoSize, AutoSize, 20" gives three rows,
                    // the last 20 pixels high.
                    var rows = value.Split(new[] { ',' });
                    RowCount = rows.Length;
                    this.RowStyles.Clear();
                    for (int i = 0; i < rows.Length; ++i)
                    {
                        string row = rows[i].Trim();
                        if (row.StartsWith("AutoSize"))
                            this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                        else if (row.EndsWith("%"))
                            this.RowStyles.Add(new RowStyle(SizeType.Percent, float.Parse(row.Remove(row.Length - 1))));
                        else   // suppose that size can only be either AutoSzie or length in pixels
                            this.RowStyles.Add(new RowStyle(SizeType.Absolute, float.Parse(row)));
                    }
                }
            }
            get
            {
                return rowsValue;
            }
        }

        /// <summary>
        /// Site for the control
        /// </summary>
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                if (value == null)
                {
                    // Leaving the design surface unhooks ComponentChanged so the change service no
                    // longer holds this panel.
                    Cleanup();
                }
                if (value != null && base.Site == null)
                {
                    _changeService = value.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
                    // The service is looked up only on the first non-null site; if the site offers
                    // no IComponentChangeService the cast yields null and this subscription
                    // throws.
                    _changeService.ComponentChanged += ComponentChanged;
                }
                base.Site = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>
        /// The tooltip.
        /// </value>
        public virtual string Tooltip
        {
            set
            {
                this._toolTip.SetToolTip(this, value);
            }
            get
            {
                return this._toolTip.GetToolTip(this);
            }
        }

        /// <summary>
        /// Used when rows and columns are saved from config.
        /// Doesn't really set columns/rows.
        /// However, it sets hidden fields used for serializing.
        /// </summary>
        public virtual void SetRowsColumnsInternalRepresentation(string rows, string columns)
        {
            // Only the stored text changes; styles and counts stay as they are, and the setters'
            // empty-text check does not apply here.
            rowsValue = rows;
            columnsValue = columns;
        }

        void ComponentChanged(Object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
        {
            if (e.Component == this && e.Member != null)
            {
                // Matched by display name, so the event fires only for changes reported under the
                // names "Rows", "Columns" or "Control.Location".
                if (e.Member.DisplayName == "Rows")
                {
                    if (OnRowsCountChange != null)
                        OnRowsCountChange(this, EventArgs.Empty);
                }
                else if (e.Member.DisplayName == "Columns")
                {
                    if (OnColumnsCountChange != null)
                        OnColumnsCountChange(this, EventArgs.Empty);
                }
                else if (e.Member.DisplayName == "Control.Location")
                {
                    if (OnControlsCollectionChange != null)
                        OnControlsCollectionChange(this, EventArgs.Empty);
                }
            }
        }

        void Cleanup()
        {
            if (_changeService != null)
            {
                _changeService.ComponentChanged -= ComponentChanged;
            }
            // Cleared even when already null, so a later non-null site can subscribe again.
            _changeService = null;
        }
    }
}

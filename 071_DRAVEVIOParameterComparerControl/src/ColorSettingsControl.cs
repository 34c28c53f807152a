/*
 * Shows a grid for editing a list of ColorDefinition entries held in a BindingList. The
 * constructor creates the grid controls first, then binds the list and rearranges the columns, so
 * InitializeGrid relies on InitializeComponent having run. The Items setter stores clones, so the
 * grid never edits the arrays passed in. The getter returns a new array that holds the grid's own
 * entries.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.ParameterComparer.Controls
{
	/// <summary>
	/// ColorSettingsControl
	/// </summary>
	public class ColorSettingsControl : UserControl
	{
		/// <summary>
		/// Serves as the grid's DataSource. InitializeColumns looks up columns by the names
		/// "AttributeName", "Enabled" and "Color".
		/// </summary>
		private readonly BindingList<ColorDefinition> items;
        private global::System.ComponentModel.IContainer components = null;
        private global::DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorSettingsControl" /> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorSettingsControl()
		{
			items = new BindingList<ColorDefinition>();
			// Must run before InitializeGrid, because InitializeGrid uses dataGridView, which this
			// call creates.
			InitializeComponent();
			InitializeGrid();
			Name = "ColorSettingsControlName";
		}

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
		public ColorDefinition[] Items
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return items.ToArray(); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A null value leaves the current entries unchanged, while an empty array clears
				// them.
				if (value == null)
					return;
				items.Clear();
				for (var i = 0; i < value.Length; i++)
				{
					var item = value[i];
					items.Add((ColorDefinition) item.Clone());
				}
			}
		}

		/// <summary>
		/// Initializes the grid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitializeGrid()
		{
			dataGridView.DataSource = items;
			dataGridView.EnableSelection = false;
			dataGridView.BorderStyle = BorderStyle.None;
			dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
			// Fill is applied to whichever column is last at this point, which is before the Color
			// column is replaced.
			dataGridView.Columns[dataGridView.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			ReplaceColorColumn();
			InitializeColumns();
		}

		/// <summary>
		/// Initializes the columns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeColumns()
		{
			dataGridView.Columns["AttributeName"].DisplayIndex = 0;
			dataGridView.Columns["Enabled"].DisplayIndex = 1;
			dataGridView.Columns["Color"].DisplayIndex = 2;
		}

		/// <summary>
		/// Replaces the color column with a color column.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReplaceColorColumn()
		{
			// Removes the auto-bound Color column and puts a DataGridViewColorColumn first.
			// InitializeColumns then fixes the display order.
			dataGridView.Columns.RemoveAt(dataGridView.Columns[nameof(ColorDefinition.Color)].Index);
			dataGridView.Columns.Insert(0, new DataGridViewColorColumn());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so this null check skips the Dispose
			// call.
			if (disposing && null != components)
			{
                components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
            this.dataGridView = new global::DRAVEVIO.DriveStartup.Forms.DataGridView();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.dataGridView.BackgroundColor = global::System.Drawing.SystemColors.Control;
            this.dataGridView.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new global::System.Drawing.Point(0, 0);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = global::System.Drawing.SystemColors.Control;
            this.dataGridView.Size = new global::System.Drawing.Size(447, 258);
            this.dataGridView.TabIndex = 10;
            // 
            // ColorSettingsControl
            // 
            this.Controls.Add(this.dataGridView);
            this.Name = "ColorSettingsControl";
            this.Size = new global::System.Drawing.Size(447, 258);
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }
	}
}

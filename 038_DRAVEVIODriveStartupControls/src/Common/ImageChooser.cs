/*
 * Shows a bound list of items in a grid, one row each with read-only text, an editable check box
 * and a read-only image; the static ResizeImage scales an image file within width and height
 * limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
	public partial class ImageChooser : UserControl
	{
		private IContainer components;

		private DataGridView dataGridView;

		private DataGridViewTextBoxColumn textColumn;

		private DataGridViewCheckBoxColumn checkBoxColumn;

		private DataGridViewImageColumn imageColumn;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImageChooser()
		{
			this.InitializeComponent();
			// Only the three designer columns appear, bound by DataPropertyName, rather than one
			// column per property.
			this.dataGridView.AutoGenerateColumns = false;
		}

		public virtual List<DRAVEVIO.DriveStartup.Controls.Common.ImageChooser.Item> Items
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Null when the data source is not such a list.
				return this.dataGridView.DataSource as List<DRAVEVIO.DriveStartup.Controls.Common.ImageChooser.Item>;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A null list is ignored, so the previous rows stay.
				if (value == null)
				{
					return;
				}
				this.dataGridView.DataSource = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Image ResizeImage(string imageFilePath, int newWidth, int maxHeight, bool onlyResizeIfWider)
		{
			using (Image image = Image.FromFile(imageFilePath))
			{
				if (onlyResizeIfWider && image.Width <= newWidth)
				{
					newWidth = image.Width;
				}
				// Integer math keeps the aspect ratio: 800x600 at width 400 gives height 300; with
				// maxHeight 200, width becomes 266.
				int newHeight = image.Height * newWidth / image.Width;
				if (newHeight > maxHeight)
				{
					newWidth = image.Width * maxHeight / image.Height;
					newHeight = maxHeight;
				}
				return image.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.dataGridView = new DataGridView();
			this.textColumn = new DataGridViewTextBoxColumn();
			this.checkBoxColumn = new DataGridViewCheckBoxColumn();
			this.imageColumn = new DataGridViewImageColumn();
			((ISupportInitialize)this.dataGridView).BeginInit();
			this.SuspendLayout();
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeColumns = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.ColumnHeadersVisible = false;
			this.dataGridView.Columns.AddRange(new DataGridViewColumn[] { this.textColumn, this.checkBoxColumn, this.imageColumn });
			this.dataGridView.Dock = DockStyle.Fill;
			this.dataGridView.Location = new Point(0, 0);
			this.dataGridView.Name = GetString(3242);
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.RowTemplate.Height = 130;
			this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.Size = new Size(150, 150);
			this.dataGridView.TabIndex = 0;
			this.textColumn.DataPropertyName = GetString(3280);
			this.textColumn.HeaderText = GetString(3280);
			this.textColumn.Name = GetString(3288);
			this.textColumn.ReadOnly = true;
			this.textColumn.Width = 40;
			this.checkBoxColumn.DataPropertyName = GetString(3308);
			this.checkBoxColumn.HeaderText = GetString(3308);
			this.checkBoxColumn.Name = GetString(3324);
			this.checkBoxColumn.Width = 40;
			this.imageColumn.DataPropertyName = GetString(1014);
			this.imageColumn.HeaderText = GetString(1014);
			this.imageColumn.Name = GetString(3352);
			this.imageColumn.ReadOnly = true;
			this.imageColumn.Resizable = DataGridViewTriState.True;
			this.imageColumn.Width = 180;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView);
			this.Name = GetString(3378);
			((ISupportInitialize)this.dataGridView).EndInit();
			this.ResumeLayout(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}

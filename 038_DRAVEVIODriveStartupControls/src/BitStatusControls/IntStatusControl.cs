/*
 * A WinForms user control that shows an integer as a grid of per-bit indicators inside a group
 * box. Setting BitCount or BitsInColumn throws away the indicators and creates one
 * BitStatusControl per bit, filling each column from top to bottom. Setting Value pushes each
 * bit's state into the existing indicators. Setting Tooltip copies its text to the control, the
 * panel and every indicator. The panel's Controls collection doubles as the bit-number lookup,
 * because indicators are added in bit order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;

namespace DRAVEVIO.DriveStartup.Controls.BitStatusControls
{
    /// <summary>
    /// Status control that displays <see cref="BitCount"/> of bits.
    /// </summary>
    [ToolboxBitmap(typeof(DRAVEVIO.DriveStartup.Forms.Button), "Resources.IntStatusControl.bmp")]
    public class IntStatusControl : UserControl, ITooltipControl
    {
        private const int DefaultBitsInColumn = 8;
        private const int MASK_MIN_BIT = 1;

        private int _bitCount;
        private int _bitsInColumn = DefaultBitsInColumn;
        private int _value;
        private string _tooltip = "";

        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;
        private DRAVEVIO.DriveStartup.Forms.TableLayoutPanel tableLayoutPanel_bits;
        private DRAVEVIO.DriveStartup.Forms.GroupBox groupBox1;

        /// <summary>
        /// Creates new instance of <see cref="IntStatusControl"/>.
        /// </summary>
        public IntStatusControl()
        {
            InitializeComponent();
            AutoSize = true;
            // InitializeComponent must run first so the panel exists; with BitCount still 0 this
            // builds an empty grid.
            RebuildLayout();
        }

        public virtual int BitCount
        {
            set
            {
                _bitCount = value;
                // The new indicators start unset, so Value must be set again after BitCount
                // changes for the grid to show it.
                RebuildLayout();
            }
            get { return _bitCount; }
        }

        [DefaultValue(DefaultBitsInColumn)]
        public virtual int BitsInColumn
        {
            set
            {
                _bitsInColumn = value;
                // Must be positive, since it divides every bit number when the layout is rebuilt.
                RebuildLayout();
            }
            get { return _bitsInColumn; }
        }

        /// <summary>
        /// Text for group box that surrounds bits status values
        /// </summary>
        public override string Text
        {
            get { return groupBox1.Text; }
            set { groupBox1.Text = value; }
        }

        public virtual string Tooltip
        {
            get { return _tooltip; }
            set
            {
                toolTip.SetToolTip(this, value);
                toolTip.SetToolTip(tableLayoutPanel_bits, value);
                _tooltip = value;
                
                // Uses the indexer, so this relies on the panel holding exactly BitCount
                // indicators.
                for (int i = 0; i < BitCount; i++)
                {
                    this[i].Tooltip = value;
                }
            }
        }


        /// <summary>
        /// The bits values of this status control.
        /// </summary>
        public virtual int Value
        {
            set
            {
                // Bits at or above BitCount are kept in _value but have no indicator to show them.
                _value = value;
                UpdateCheckboxesValue();
            }
            get { return _value; }
        }

        /// <summary>
        /// Return <see cref="BitStatusControl"/> for specified bit number.
        /// </summary>
        /// <param name="bitNumber">Nubmer of the bit.</param>
        /// <returns>See above.</returns>
        public virtual BitStatusControl this[int bitNumber]
        {
            get
            {
                // The index equals the bit number only because RebuildLayout adds indicators in
                // ascending bit order; an index outside 0..BitCount-1 throws.
                return (BitStatusControl)tableLayoutPanel_bits.Controls[bitNumber];
            }
        }

        /// <summary>
        /// Gets the bit with the number <see cref="bitNumber"/> from <see cref="bitValues"/>.
        /// </summary>
        /// <param name="bitValues">Bits value from which will be extracted specified bit.</param>
        /// <param name="bitNumber">Number of the bit to be returned.</param>
        /// <returns>0 or 1.</returns>
        private int GetBit(int bitValues, int bitNumber)
        {
            // Example: bitValues 10 (binary 1010), bitNumber 1 gives 5 & 1 = 1.
            return (bitValues >> bitNumber) & MASK_MIN_BIT;
        }

        /// <summary>
        /// Converts specified bit number with the column and row number.
        /// </summary>
        /// <param name="bitNumber">>Bit number to be converted.</param>
        /// <param name="row">Output parameter that holds row.</param>
        /// <param name="col">Output parameter that holds column.</param>
        private void ConvertBitNumberWithRowAndCol(int bitNumber, out int row, out int col)
        {
            // Example: with BitsInColumn 8, bit 10 lands in column 1, row 2.
            col = bitNumber / BitsInColumn;
            row = bitNumber % BitsInColumn;
        }

        private void RebuildLayout()
        {
            // Drops the designer's two 50% styles and any indicators from an earlier rebuild.
            tableLayoutPanel_bits.RowStyles.Clear();
            tableLayoutPanel_bits.ColumnStyles.Clear();
            tableLayoutPanel_bits.Controls.Clear();
            // Example: BitCount 12 with BitsInColumn 8 gives Ceiling(1.5) = 2 columns; RowCount
            // stays BitsInColumn even when BitCount is smaller.
            var columnCount = (int)Math.Ceiling(BitCount / (double)BitsInColumn); 
            tableLayoutPanel_bits.ColumnCount = columnCount;
            tableLayoutPanel_bits.RowCount = BitsInColumn;

            for (int bitNumber = 0; bitNumber < BitCount; bitNumber++)
            {
                int row, col;
                ConvertBitNumberWithRowAndCol(bitNumber, out row, out col);
                BitStatusControl bitStatusControl = new BitStatusControl();
                bitStatusControl.Margin = new Padding(1);
                bitStatusControl.BitNuber = bitNumber;
				// Passes on the current tooltip so a rebuild does not lose it.
				bitStatusControl.Tooltip = Tooltip;
                tableLayoutPanel_bits.Controls.Add(bitStatusControl, col, row);
            }
        }

        private void UpdateCheckboxesValue()
        {
            for (int bitNumber = 0; bitNumber < BitCount; ++bitNumber)
            {
                // Each indicator gets true when its bit in _value is 1.
                this[bitNumber].BitValue = GetBit(_value, bitNumber) != 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(components);
            tableLayoutPanel_bits = new DRAVEVIO.DriveStartup.Forms.TableLayoutPanel();
            groupBox1 = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel_bits
            // 
            tableLayoutPanel_bits.AutoSize = true;
            tableLayoutPanel_bits.ColumnCount = 2;
            tableLayoutPanel_bits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel_bits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel_bits.Dock = DockStyle.Fill;
            tableLayoutPanel_bits.Location = new Point(3, 16);
            tableLayoutPanel_bits.Name = "tableLayoutPanel_bits";
            tableLayoutPanel_bits.RowCount = 2;
            tableLayoutPanel_bits.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel_bits.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel_bits.Size = new Size(233, 67);
            tableLayoutPanel_bits.TabIndex = 0;
            // 
            // groupBox1
            // 
            groupBox1.AutoSize = true;
            groupBox1.Controls.Add(tableLayoutPanel_bits);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(239, 86);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "groupBox1";
            // 
            // IntStatusControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "IntStatusControl";
            Size = new Size(239, 86);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

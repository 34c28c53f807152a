#region Using Directives

using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace DRAVEVIO.DriveStartup.Controls.BitStatusControls
{
    /// <summary>
    /// Control for editing bit values.
    /// </summary>
    [ToolboxBitmap(typeof(Forms.Button), "Resources.BitsEditor.bmp")]
    public partial class BitsEditor : UserControl, ITooltipControl
    {
        #region Fields

        /// <summary> The bits number in one column </summary>
        private int _bitsInColumn;

        /// <summary> The total bit count </summary>
        private int _bitCount;

        /// <summary> The value </summary>
        private int _value;

        /// <summary>The tooltip message</summary>
        private string _tooltipMessage;

        /// <summary>Fires, when value of control was changed</summary>
        private EventHandler _valueChanged;

        /// <summary>The logger manager</summary>
        private IDSLoggerManager _loggerManager;

        #endregion

        #region Events

        /// <summary> Occurs, when value was changed </summary>
        public virtual event EventHandler ValueChanged
        {
            add
            {
                // This is a lock-free add. If another thread replaces the delegate between the
                // read and the CompareExchange, the loop retries with the newer list, so no
                // handler is lost.
                var previousValue = _valueChanged;
                EventHandler comparand;
                EventHandler newValue;

                do
                {
                    comparand = previousValue;
                    newValue = (EventHandler)Delegate.Combine(comparand, value);
                    previousValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, newValue, comparand);
                }
                while (previousValue != comparand);
            }

            remove
            {
                // This is the same retry loop as add. Removing a handler that is not in the list
                // leaves the delegate unchanged.
                var previousValue = _valueChanged;
                EventHandler comparand;
                EventHandler newValue;

                do
                {
                    comparand = previousValue;
                    newValue = (EventHandler)Delegate.Remove(comparand, value);
                    previousValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, newValue, comparand);
                }
                while (previousValue != comparand);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public BitsEditor()
        {
            // These defaults must match the DefaultValue attributes on BitsInColumn and BitCount,
            // or the designer will serialize the values needlessly.
            _bitsInColumn = 8;
            _bitCount = 16;
            // The empty handler means the event field starts non-null before any subscriber is
            // added.
            _valueChanged = (s, e) => { };
            // The layout panel is created here, so the checkboxes can only be built after this
            // call.
            InitializeComponent();
            InitializeBitCheckBoxes();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets count of bits of control
        /// </summary>
        [DefaultValue(16)]
        public virtual int BitCount
        {
            get
            {
                return _bitCount;
            }
            set
            {
                _bitCount = value;
                InitializeBitCheckBoxes();
            }
        }

        /// <summary>
        /// Gets or sets count of bits, that will be shown in one column
        /// </summary>
        [DefaultValue(8)]
        public virtual int BitsInColumn
        {
            get
            {
                return _bitsInColumn;
            }
            set
            {
                _bitsInColumn = value;
                InitializeBitCheckBoxes();
            }
        }

        /// <summary>
        /// Gets an instance of the bit's checkboxes
        /// </summary>
        public virtual IEnumerable<CheckBox> CheckBoxes => _tableLayoutPanel.Controls.OfType<CheckBox>();

        /// <summary>Gets or sets the logger manager.</summary>
        public virtual IDSLoggerManager LoggerManager
        {
            get => _loggerManager;
            set => _loggerManager = value;
        }

        /// <summary>
        /// Gets or sets text of group box.
        /// </summary>
        public override string Text
        {
            get
            {
                return _groupBoxControl.Text;
            }
            set
            {
                _groupBoxControl.Text = value;
            }
        }

        /// <summary>
        /// Sets the tooltip of the button
        /// </summary>
        public virtual string Tooltip
        {
            set
            {
                for (var i = 0; i < BitCount; i++)
                {
                    // This assumes a checkbox exists for every bit below BitCount.
                    var checkBox = this[i];
                    _editorToolTip.SetToolTip(checkBox, value);
                }

                // The panel gets the tooltip too, so it also shows over the gaps between boxes.
                _editorToolTip.SetToolTip(_tableLayoutPanel, value);
                _tooltipMessage = value;
            }
            get { return _tooltipMessage; }
        }

        /// <summary>
        /// Gets or sets value of control. Every bit is marked with
        /// 
        /// 1 is set, 0 is not set
        /// 
        /// </summary>
        public virtual int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // _value is stored before the boxes are updated, so the CheckedChanged handler
                // only re-applies bits that already match the new value.
                _value = value;
                ShowValue();
            }
        }
        #endregion

        #region Indexers

        /// <summary>
        /// Gets check box, that corresponds to provided bit number
        /// </summary>
        /// <param name="bitNumber"> Bit number </param>
        /// <returns> Check box, that corresponds to provided bit number </returns>
        public virtual CheckBox this[int bitNumber]
        {
            get
            {
                // The checkboxes are added in bit order, so the control index equals the bit
                // number.
                return (CheckBox)_tableLayoutPanel.Controls[bitNumber];
            }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Clears the resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached so that a late CheckedChanged during teardown cannot write to
            // _value.
            _tableLayoutPanel.Controls.Cast<CheckBox>().ForEach(a => a.CheckedChanged-=CheckBox_CheckedChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises ValueChanged event
        /// </summary>
        /// <param name="e"> Event arguments </param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            _valueChanged.Raise(this, e);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns 1 or 0 depending on the value on bit
        /// </summary>
        /// <param name="valueToCheck"> Value </param>
        /// <param name="bitToCheck"> Bit number </param>
        /// <returns> 1 or 0 depending on the value on bit </returns>
        private int ValueOfBit(int valueToCheck, int bitToCheck)
        {
            // The right shift keeps the sign, but masking with 1 still gives exactly 0 or 1. For
            // example, bit 31 of -1 gives 1.
            return (valueToCheck >> bitToCheck) & 1;
        }

        /// <summary>
        /// Gets column and row numbers, depending on the bit number provided.
        /// </summary>
        /// <param name="bitNumber"> Query bit number </param>
        /// <param name="column"> Resulting column number</param>
        /// <param name="row"> Resulting row number </param>
        private void GetColumnAndRowNumbers(int bitNumber, out int column, out int row)
        {
            // Bits fill a column top to bottom before moving right. For example, bit 10 with 8 per
            // column goes to column 1, row 2.
            row = bitNumber % BitsInColumn;
            column = bitNumber / BitsInColumn;
        }

        /// <summary>
        /// Fires, when state of check box was changed
        /// </summary>
        /// <param name="sender"> Check box, that was changed </param>
        /// <param name="e"> Event arguments </param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var checkBox = (CheckBox)sender;
                // Tag holds the bit number assigned when the box was created, so the box's
                // position in the layout does not matter here.
                var bitIndex = Convert.ToInt32(checkBox.Tag);
                if (checkBox.Checked)
                {
                    // Bit 31 is the sign bit, so ticking the last box of a 32-bit editor makes
                    // Value negative. C# masks an int shift count to its low five bits, so a Tag
                    // of 32 or more wraps around onto a lower bit; for example, 33 affects bit 1.
                    _value |= (1 << bitIndex);
                }
                else
                {
                    _value &= ~(1 << bitIndex);
                }

                OnValueChanged(e);
                
            }
            catch (Exception ex)
            {
	            // If no LoggerManager is set, the exception is swallowed without any trace.
	            LoggerManager?.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Initializes check boxes, that represent bits. Clears all check boxes
        /// </summary>
        private void InitializeBitCheckBoxes()
        {
            _tableLayoutPanel.RowStyles.Clear();
            _tableLayoutPanel.ColumnStyles.Clear();
            // Handlers are detached before the old boxes are removed, so they no longer reach this
            // control.
            _tableLayoutPanel.Controls.Cast<CheckBox>().ForEach(a => a.CheckedChanged -= CheckBox_CheckedChanged);
            _tableLayoutPanel.Controls.Clear();

            // This rounds up so that a partial last column still gets a column. For example, 20
            // bits with 8 per column gives 3 columns; 16 bits gives 2.
            var columnCount = (int)Math.Ceiling((double)BitCount / BitsInColumn);

            _tableLayoutPanel.ColumnCount = columnCount;
            _tableLayoutPanel.RowCount = BitsInColumn;

            // The columns share the width equally. For example, 3 columns get 33.33% each.
            var columnStyleWidth = _tableLayoutPanel.ColumnCount != 0 ? 100f / _tableLayoutPanel.ColumnCount : 100f;
            for (var i = 0; i < _tableLayoutPanel.ColumnCount; i++)
            {
                _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, columnStyleWidth));
            }

            var rowStyleHeight = _tableLayoutPanel.RowCount != 0 ? 100f / _tableLayoutPanel.RowCount : 100f;
            for (var i = 0; i < _tableLayoutPanel.RowCount; i++)
            {
                _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, rowStyleHeight));
            }

            // The new boxes start unchecked, and _value is not changed here.
            for (var bitNumber = 0; bitNumber < BitCount; bitNumber++)
            {
                int row, column;
                GetColumnAndRowNumbers(bitNumber, out column, out row);
                var checkBox = new CheckBox();
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
                checkBox.Margin = new Padding(1);
                checkBox.CheckAlign = ContentAlignment.MiddleRight;
                checkBox.TextAlign = ContentAlignment.MiddleLeft;
                checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                checkBox.Tag = bitNumber;
                // The stored tooltip is reapplied so that rebuilt boxes keep it.
                _editorToolTip.SetToolTip(checkBox, _tooltipMessage);
                _tableLayoutPanel.Controls.Add(checkBox, column, row);
            }
        }

        /// <summary>
        /// Sets the check box value according to the Value
        /// </summary>
        private void ShowValue()
        {
            for (var bitNumber = 0; bitNumber < BitCount; bitNumber++)
            {
                var checkBox = this[bitNumber];
                var isBitSet = ValueOfBit(_value, bitNumber);

                // Changing Checked raises CheckedChanged, which rewrites the same bit in _value
                // and raises ValueChanged. Setting Value therefore raises ValueChanged once for
                // each box whose state actually changes, and not at all when no box changes.
                checkBox.Checked = isBitSet != 0;
            }
        }

        #endregion
    }
}

/*
 * A modal Windows Forms dialog for building and removing arithmetic signals, each of which
 * combines two existing monitor signals with one operator. Edits go to a working list,
 * `_signalToView`, which is filled from the monitor control at construction and again on Load.
 * Each add or remove sets a dirty flag. OK writes the working list back to
 * `_monitorControl.ArithmeticSignals` only when that flag is set, and Cancel discards the edits.
 * The list view is rebuilt from the working list after every change, so row i always shows element
 * i.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    internal class DialogArithmeticSignals : Form, IDialogArithmeticSignals
    {
        /// <summary>
        /// Working set of arithmetic signals edited by the dialog. Its order must match the list
        /// view rows, because removal uses list view indices to index into it.
        /// </summary>
        private readonly List<IArithmeticSignal> _signalToView = new List<IArithmeticSignal>();
        private readonly IMessageWindowService _messageWindowService;
        private readonly IMonitorControl _monitorControl;
        /// <summary>
        /// Dirty flag: set by a successful add or by a removal, and read by OK to decide whether to
        /// write the working list back.
        /// </summary>
        private bool _shouldCreateNewSignal;

        private IContainer components = null;
        private ComboBox cbUseSignalA;
        private ComboBox cbOperation;
        private ComboBox cbUseSignalB;
        private TextBox tbName;
        private Label lblSignalA;
        private Label lblOperation;
        private Label lblSignalB;
        private Label lblName;
        private GroupBox grBoxArithmeticSignal;
        private Button btnAddSignal;
        private ListView lvArithmeticSignal;
        private Button btnRemove;
        private Button btnCancel;
        private Button btnOk;

        internal DialogArithmeticSignals(IMonitorControl monitorControl, IMessageWindowService messageWindowService)
        {
            _monitorControl = monitorControl;
            _messageWindowService = messageWindowService;
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Copies are built through `ArithmeticSignal`'s copy constructor, so edits made here
            // do not touch the monitor's list until OK.
            for (int i = 0; i < monitorControl.ArithmeticSignals.Count; i++)
            {
                ArithmeticSignal signalTemp = new ArithmeticSignal(monitorControl.ArithmeticSignals[i], messageWindowService);
                _signalToView.Add(signalTemp);
            }

            UpdateSignals();
            cbOperation.Items.Clear();
            foreach (ArithmeticOperator.Operator op in Enum.GetValues(typeof(ArithmeticOperator.Operator)))
            {
                cbOperation.Items.Add(ArithmeticOperator.GetDescription(op));
            }
            // Index 0 is the first enum value's description, so an operator is always selected.
            cbOperation.SelectedIndex = 0;
            UpdateArithmeticSignalList();
            // Add stays disabled until a name is typed; `TbNameOnTextChanged` sets it from then
            // on.
            btnAddSignal.Enabled = false;
            ShouldCreateNewSignal = false;
        }

        private bool ShouldCreateNewSignal
        {
            get { return _shouldCreateNewSignal; }
            set { _shouldCreateNewSignal = value; }
        }

        DialogResult IDialogArithmeticSignals.ShowDialog()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Refills both source combos with the monitor signals' face names. A starts on the first
        /// signal and B on the second when there is one, so the two default to different signals.
        /// `tbName` is disabled first; setting A's `SelectedIndex` to 0 raises
        /// `CbUseSignalAOnSelectedIndexChanged`, which enables it again. With no signals at all,
        /// the name box stays disabled.
        /// </summary>
        public void UpdateSignals()
        {
            cbUseSignalA.Items.Clear();
            cbUseSignalB.Items.Clear();
            tbName.Enabled = false;
            for (int i = 0; i < _monitorControl.Signals.Count; i++)
            {
                cbUseSignalA.Items.Add(_monitorControl.Signals[i].FaceName);
                cbUseSignalB.Items.Add(_monitorControl.Signals[i].FaceName);
                if (i == 0)
                {
                    cbUseSignalA.SelectedIndex = 0;
                    cbUseSignalB.SelectedIndex = 0;
                }
                else if (i == 1)
                {
                    cbUseSignalB.SelectedIndex = 1;
                }
            }
        }

        #region EventHandlers

        private void BtnCancelOnClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A name still typed but not added (Add enabled) is created first. If that is refused by
        /// the capacity or duplicate-name check, the dialog stays open. Without a change the
        /// monitor's list is not replaced.
        /// </summary>
        private void BtnOkOnClick(object sender, EventArgs e)
        {
            if (btnAddSignal.Enabled)
            {
                if (!CreateNewSignal())
                {
                    return;
                }
            }
            if (ShouldCreateNewSignal)
            {
                DialogResult = DialogResult.OK;
                _monitorControl.ArithmeticSignals = new List<IArithmeticSignal>(_signalToView);
            }
            Close();
        }

        /// <summary>
        /// `SelectedIndices` is read again after each removal because the remaining indices shift
        /// down. Removing from both lists at the same index keeps rows and signals aligned.
        /// </summary>
        private void BtnRemoveOnClick(object sender, EventArgs e)
        {
            var selectedIndexes = lvArithmeticSignal.SelectedIndices;
            while (selectedIndexes.Count > 0)
            {
                _signalToView.RemoveAt(selectedIndexes[0]);
                lvArithmeticSignal.Items.RemoveAt(selectedIndexes[0]);
                selectedIndexes = lvArithmeticSignal.SelectedIndices;
                ShouldCreateNewSignal = true;
            }
            UpdateArithmeticSignalList();
        }

        private void CbUseSignalAOnSelectedIndexChanged(object sender, EventArgs e)
        {
            tbName.Enabled = cbUseSignalA.SelectedIndex >= 0;
        }

        private void BtnAddSignalOnClick(object sender, EventArgs e)
        {
            CreateNewSignal();
        }

        /// <summary>
        /// Builds one signal from the current inputs and appends it to the working list. Returns
        /// false, after showing a message, when the limit is reached or the name is taken.
        /// </summary>
        private bool CreateNewSignal()
        {
            // Plain and arithmetic signals share one limit. For example, 8 signals plus 2
            // arithmetic ones with a maximum of 10 is refused.
            if (_monitorControl.Signals.Count + _signalToView.Count >= _monitorControl.MaxNumberOfSignals)
            {
                _messageWindowService.ShowDialog(
                    DialogType.Information,
                    new DialogConfiguration(
                        MonitorControl.GetLangString("msg_to_include_new_signal_you_must_first"),
                        MonitorControl.GetLangString(HeaderTexts.Info),
                        new Guid("6fa4ac1e-893c-4db8-8c7e-26a0f8ba0899"),
                        System.Windows.MessageBoxButton.OK));
                return false;
            }

            ArithmeticSignal newSignal = new ArithmeticSignal(_messageWindowService);
            newSignal.Name = tbName.Text;

            // Names are checked only against the working list, with exact, case-sensitive
            // comparison. On a clash the name box is cleared, which also disables Add.
            for (int i = 0; i < _signalToView.Count; i++)
            {
                if (newSignal.Name == _signalToView[i].Name)
                {
                    _messageWindowService.ShowDialog(
                        DialogType.Warning,
                        new DialogConfiguration(
                            $"{MonitorControl.GetLangString("msg_maximum_number_decimal_info_1")}" +
                            $"{Environment.NewLine}" +
                            $"{newSignal.Name}" +
                            $"{Environment.NewLine}" +
                            $"{MonitorControl.GetLangString("msg_maximum_number_decimal_info_2")}",
                            MonitorControl.GetLangString(HeaderTexts.Info),
                            new Guid("3c539aaf-e66a-47d9-a68f-3c58b175a360"),
                            System.Windows.MessageBoxButton.OK));
                    tbName.Text = string.Empty;
                    return false;
                }
            }

            // Clearing the text disables Add through `TbNameOnTextChanged`, so a later OK does not
            // try to add the same signal again.
            tbName.Text = "";

            // Sources are matched by face name text. If two signals share a face name, the later
            // one wins.
            for (int i = 0; i < _monitorControl.Signals.Count; i++)
            {
                if (cbUseSignalA.Text == _monitorControl.Signals[i].FaceName)
                {
                    newSignal.SignalA = _monitorControl.Signals[i];
                }
                if (cbUseSignalB.Text == _monitorControl.Signals[i].FaceName)
                {
                    newSignal.SignalB = _monitorControl.Signals[i];
                }
            }

            // The operator is found by comparing each enum value's description with the combo
            // text, which mirrors how the combo was filled.
            foreach (ArithmeticOperator.Operator op in Enum.GetValues(typeof(ArithmeticOperator.Operator)))
            {
                if (ArithmeticOperator.GetDescription(op) == cbOperation.Text)
                {
                    newSignal.ArithmeticOper = op;
                    break;
                }
            }

            // Result precision: ADD and SUB take the larger of the two decimal counts, and every
            // other operator takes their sum. For example, A with 1 and B with 3 gives 3 for ADD
            // and 4 otherwise.
            newSignal.NumberOfDecimals = 0;
            if (newSignal.ArithmeticOper == ArithmeticOperator.Operator.ADD ||
                newSignal.ArithmeticOper == ArithmeticOperator.Operator.SUB)
            {
                if (newSignal.SignalA.NumberOfDecimals <= newSignal.SignalB.NumberOfDecimals)
                {
                    newSignal.NumberOfDecimals = newSignal.SignalB.NumberOfDecimals;
                }
                else
                {
                    newSignal.NumberOfDecimals = newSignal.SignalA.NumberOfDecimals;
                }
            }
            else
            {
                newSignal.NumberOfDecimals =
                    newSignal.SignalA.NumberOfDecimals + newSignal.SignalB.NumberOfDecimals;
            }

            // Division is given at least 2 decimals. For example, A with 0 and B with 1 sums to 1,
            // which is raised to 2.
            if (newSignal.ArithmeticOper == ArithmeticOperator.Operator.DIV && newSignal.NumberOfDecimals < 2)
            {
                newSignal.NumberOfDecimals = 2;
            }

            newSignal.SignalPen = new ChartPen(_messageWindowService);
            _signalToView.Add(newSignal);
            ShouldCreateNewSignal = true;
            UpdateArithmeticSignalList();
            return true;
        }

        /// <summary>
        /// Applies localized texts, then rebuilds the working list from the monitor's current
        /// arithmetic signals, taking the objects themselves rather than copies. The previous
        /// working entries are added back after them only if their name is not already present and
        /// both source face names still exist among the monitor's signals. Entries whose sources
        /// have disappeared are dropped.
        /// </summary>
        private void DialogArithmeticSignalsOnLoad(object sender, EventArgs e)
        {
            Text = MonitorControl.GetLangString("Arithmetic_signal");
            grBoxArithmeticSignal.Text = MonitorControl.GetLangString("Signals");
            lblSignalA.Text = MonitorControl.GetLangString("Signal_A");
            lblOperation.Text = MonitorControl.GetLangString("Operation");
            lblSignalB.Text = MonitorControl.GetLangString("Signal_B");
            lblName.Text = MonitorControl.GetLangString("Name");
            btnAddSignal.Text = MonitorControl.GetLangString("btnAdd");
            btnRemove.Text = MonitorControl.GetLangString("btnRemove");
            btnOk.Text = MonitorControl.GetLangString("btnOk");
            btnCancel.Text = MonitorControl.GetLangString("btnCancel");

            List<IArithmeticSignal> previousSignals = new List<IArithmeticSignal>(_signalToView);
            _signalToView.Clear();
            _signalToView.AddRange(_monitorControl.ArithmeticSignals);
            foreach (IArithmeticSignal oldSignal in previousSignals)
            {
                if (_signalToView.All(x => x.Name != oldSignal.Name)
                    && _monitorControl.Signals.Any(x => x.FaceName == oldSignal.SignalA.FaceName)
                    && _monitorControl.Signals.Any(y => y.FaceName == oldSignal.SignalB.FaceName))
                {
                    _signalToView.Add(oldSignal);
                }
            }
            UpdateArithmeticSignalList();
            Refresh();
        }

        /// <summary>
        /// Columns are cleared and re-added along with the rows, so headers follow the current
        /// language string on every refresh.
        /// </summary>
        private void UpdateArithmeticSignalList()
        {
            lvArithmeticSignal.Items.Clear();
            lvArithmeticSignal.Columns.Clear();
            lvArithmeticSignal.Columns.Add(MonitorControl.GetLangString("Name"), 175, HorizontalAlignment.Left);
            lvArithmeticSignal.Columns.Add(MonitorControl.GetLangString("Signal") + " A", 175, HorizontalAlignment.Left);
            lvArithmeticSignal.Columns.Add(MonitorControl.GetLangString("Operator"), 70, HorizontalAlignment.Left);
            lvArithmeticSignal.Columns.Add(MonitorControl.GetLangString("Signal") + " B", 175, HorizontalAlignment.Left);
            ListViewItem[] items = new ListViewItem[_signalToView.Count];
            for (int i = 0; i < _signalToView.Count; i++)
            {
                items[i] = new ListViewItem(_signalToView[i].Name);
                items[i].SubItems.Add(_signalToView[i].SignalA.FaceName);
                items[i].SubItems.Add(ArithmeticOperator.GetDescription(_signalToView[i].ArithmeticOper));
                items[i].SubItems.Add(_signalToView[i].SignalB.FaceName);
            }
            lvArithmeticSignal.Items.AddRange(items);
        }

        private void TbNameOnTextChanged(object sender, EventArgs e)
        {
            // Add is enabled only for a non-empty name; whitespace counts as text.
            btnAddSignal.Enabled = tbName.Text.Length == 0 ? false : true;
        }
        #endregion EventHandlers

        /// <summary>
        /// Standard disposal of designer-created components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the controls and event wiring. `ControlBox` is false, so the dialog can only
        /// be closed with OK or Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            cbUseSignalA = new ComboBox();
            cbOperation = new ComboBox();
            cbUseSignalB = new ComboBox();
            tbName = new TextBox();
            lblSignalA = new Label();
            lblOperation = new Label();
            lblSignalB = new Label();
            lblName = new Label();
            grBoxArithmeticSignal = new GroupBox();
            btnAddSignal = new Button();
            lvArithmeticSignal = new ListView();
            btnRemove = new Button();
            btnCancel = new Button();
            btnOk = new Button();
            grBoxArithmeticSignal.SuspendLayout();
            SuspendLayout();
            // 
            // cbUseSignalA
            // 
            cbUseSignalA.DropDownStyle = ComboBoxStyle.DropDownList;
            cbUseSignalA.FormattingEnabled = true;
            cbUseSignalA.Location = new Point(19, 43);
            cbUseSignalA.Margin = new Padding(4);
            cbUseSignalA.Name = "cbUseSignalA";
            cbUseSignalA.Size = new Size(324, 24);
            cbUseSignalA.TabIndex = 0;
            cbUseSignalA.SelectedIndexChanged += new EventHandler(CbUseSignalAOnSelectedIndexChanged);
            // 
            // cbOperation
            // 
            cbOperation.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOperation.FormattingEnabled = true;
            cbOperation.Location = new Point(355, 43);
            cbOperation.Margin = new Padding(4);
            cbOperation.Name = "cbOperation";
            cbOperation.Size = new Size(75, 24);
            cbOperation.TabIndex = 1;
            // 
            // cbUseSignalB
            // 
            cbUseSignalB.DropDownStyle = ComboBoxStyle.DropDownList;
            cbUseSignalB.FormattingEnabled = true;
            cbUseSignalB.Location = new Point(447, 43);
            cbUseSignalB.Margin = new Padding(4);
            cbUseSignalB.Name = "cbUseSignalB";
            cbUseSignalB.Size = new Size(324, 24);
            cbUseSignalB.TabIndex = 2;
            // 
            // tbName
            // 
            tbName.Enabled = false;
            tbName.Location = new Point(19, 103);
            tbName.Margin = new Padding(4);
            tbName.Name = "tbName";
            tbName.Size = new Size(411, 22);
            tbName.TabIndex = 3;
            tbName.TextChanged += new EventHandler(TbNameOnTextChanged);
            // 
            // lblSignalA
            // 
            lblSignalA.AutoSize = true;
            lblSignalA.Location = new Point(19, 22);
            lblSignalA.Margin = new Padding(4, 0, 4, 0);
            lblSignalA.Name = "lblSignalA";
            lblSignalA.Size = new Size(59, 17);
            lblSignalA.TabIndex = 4;
            lblSignalA.Text = "Signal A";
            // 
            // lblOperation
            // 
            lblOperation.AutoSize = true;
            lblOperation.Location = new Point(351, 23);
            lblOperation.Margin = new Padding(4, 0, 4, 0);
            lblOperation.Name = "lblOperation";
            lblOperation.Size = new Size(65, 17);
            lblOperation.TabIndex = 5;
            lblOperation.Text = "Operation";
            // 
            // lblSignalB
            // 
            lblSignalB.AutoSize = true;
            lblSignalB.Location = new Point(443, 23);
            lblSignalB.Margin = new Padding(4, 0, 4, 0);
            lblSignalB.Name = "lblSignalB";
            lblSignalB.Size = new Size(59, 17);
            lblSignalB.TabIndex = 6;
            lblSignalB.Text = "Signal B";
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new Point(15, 82);
            lblName.Margin = new Padding(4, 0, 4, 0);
            lblName.Name = "lblName";
            lblName.Size = new Size(86, 17);
            lblName.TabIndex = 7;
            lblName.Text = "Name";
            // 
            // grBoxArithmeticSignal
            // 
            grBoxArithmeticSignal.Controls.Add(lblName);
            grBoxArithmeticSignal.Controls.Add(cbUseSignalA);
            grBoxArithmeticSignal.Controls.Add(lblSignalB);
            grBoxArithmeticSignal.Controls.Add(cbOperation);
            grBoxArithmeticSignal.Controls.Add(lblOperation);
            grBoxArithmeticSignal.Controls.Add(cbUseSignalB);
            grBoxArithmeticSignal.Controls.Add(lblSignalA);
            grBoxArithmeticSignal.Controls.Add(tbName);
            grBoxArithmeticSignal.Location = new Point(16, 15);
            grBoxArithmeticSignal.Margin = new Padding(4);
            grBoxArithmeticSignal.Name = "grBoxArithmeticSignal";
            grBoxArithmeticSignal.Padding = new Padding(4);
            grBoxArithmeticSignal.Size = new Size(800, 155);
            grBoxArithmeticSignal.TabIndex = 8;
            grBoxArithmeticSignal.TabStop = false;
            grBoxArithmeticSignal.Text = "Signals";
            // 
            // btnAddSignal
            // 
            btnAddSignal.Location = new Point(840, 79);
            btnAddSignal.Margin = new Padding(4);
            btnAddSignal.Name = "btnAddSignal";
            btnAddSignal.Size = new Size(152, 36);
            btnAddSignal.TabIndex = 9;
            btnAddSignal.Text = "Add";
            btnAddSignal.UseVisualStyleBackColor = true;
            btnAddSignal.Click += new EventHandler(BtnAddSignalOnClick);
            // 
            // lvArithmeticSignal
            // 
            lvArithmeticSignal.FullRowSelect = true;
            lvArithmeticSignal.GridLines = true;
            lvArithmeticSignal.Location = new Point(16, 192);
            lvArithmeticSignal.Margin = new Padding(4);
            lvArithmeticSignal.Name = "lvArithmeticSignal";
            lvArithmeticSignal.Size = new Size(799, 212);
            lvArithmeticSignal.TabIndex = 10;
            lvArithmeticSignal.UseCompatibleStateImageBehavior = false;
            lvArithmeticSignal.View = View.Details;
            // 
            // btnRemove
            // 
            btnRemove.Location = new Point(840, 294);
            btnRemove.Margin = new Padding(4);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(152, 36);
            btnRemove.TabIndex = 11;
            btnRemove.Text = "Remove";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new EventHandler(BtnRemoveOnClick);
            // 
            // btnCancel
            // 
            btnCancel.BackColor = SystemColors.Control;
            btnCancel.Location = new Point(655, 422);
            btnCancel.Margin = new Padding(4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(100, 28);
            btnCancel.TabIndex = 12;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(BtnCancelOnClick);
            // 
            // btnOk
            // 
            btnOk.BackColor = SystemColors.Control;
            btnOk.Location = new Point(153, 422);
            btnOk.Margin = new Padding(4);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(100, 28);
            btnOk.TabIndex = 13;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = false;
            btnOk.Click += new EventHandler(BtnOkOnClick);
            // 
            // DialogArithmeticSignals
            // 
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new Size(1015, 465);
            ControlBox = false;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Controls.Add(btnRemove);
            Controls.Add(lvArithmeticSignal);
            Controls.Add(btnAddSignal);
            Controls.Add(grBoxArithmeticSignal);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogArithmeticSignals";
            Text = "Arithmetic signals";
            Load += new EventHandler(DialogArithmeticSignalsOnLoad);
            grBoxArithmeticSignal.ResumeLayout(false);
            grBoxArithmeticSignal.PerformLayout();
            ResumeLayout(false);
        }
    }
}

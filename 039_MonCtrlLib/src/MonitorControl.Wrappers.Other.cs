// Left out of the build: the view's event forwarders of another version that nothing subscribes, calling presenter handlers that no piece holds
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        /// <summary>
        /// NoInlining stops the JIT from folding a wrapper into its caller. Each wrapper therefore
        /// stays a method of its own and appears as its own frame in stack traces. Every wrapper in
        /// this group carries it and does nothing but pass the sender and arguments to the
        /// presenter field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHorzScaleMouseMove_(object c, MouseEventArgs e) { presenter.OnHorzScaleMouseMove(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelTextBoxKeyPress_(object c, KeyPressEventArgs e) { presenter.OnLevelTextBoxKeyPress(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelTextBoxKeyUp_(object c, KeyEventArgs e) { presenter.OnLevelTextBoxKeyUp(c, e); }

        /// <summary>
        /// Owner drawing of the active signal list is done entirely by the presenter. It receives
        /// the DrawItemEventArgs with the item index, bounds and Graphics to paint with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActiveSignalDrawItem_(object c, DrawItemEventArgs e) { presenter.OnActiveSignalDrawItem(c, e); }

        /// <summary>
        /// The Enter wrappers for max, min, alarm low, alarm high and level tell the presenter
        /// which value box has just taken the focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaxValueEnter_(object c, EventArgs e) { presenter.OnMaxValueEnter(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMinValueEnter_(object c, EventArgs e) { presenter.OnMinValueEnter(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmLowEnter_(object c, EventArgs e) { presenter.OnAlarmLowEnter(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmHighEnter_(object c, EventArgs e) { presenter.OnAlarmHighEnter(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelTextBoxEnter_(object c, EventArgs e) { presenter.OnLevelTextBoxEnter(c, e); }

        /// <summary>
        /// Only the level box also reports losing focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelTextBoxLeave_(object c, EventArgs e) { presenter.OnLevelTextBoxLeave(c, e); }

        /// <summary>
        /// The right and left vertical scales each report the mouse leaving them through their own
        /// presenter method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVertScaleRightMouseLeave_(object c, EventArgs e) { presenter.OnVertScaleRightMouseLeave(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVertScaleLeftMouseLeave_(object c, EventArgs e) { presenter.OnVertScaleLeftMouseLeave(c, e); }

        /// <summary>
        /// These TextChanged wrappers call presenter methods named after the text boxes,
        /// TextBoxMaxValue_TextChanged and so on, rather than On-prefixed names. A renamed
        /// presenter method has to be renamed here too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaxValueTextChanged_(object c, EventArgs e) { presenter.TextBoxMaxValue_TextChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMinValueTextChanged_(object c, EventArgs e) { presenter.TextBoxMinValue_TextChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmLowTextChanged_(object c, EventArgs e) { presenter.TextBoxAlarmLow_TextChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmHighTextChanged_(object c, EventArgs e) { presenter.TextBoxAlarmHigh_TextChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelTextChanged_(object c, EventArgs e) { presenter.TextBoxLevel_TextChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchTextChanged_(object c, EventArgs e) { presenter.OnSearchTextChanged(c, e); }

        /// <summary>
        /// A mouse press on the splitter goes to the presenter with its position and button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSplitMouseDown_(object c, MouseEventArgs e) { presenter.OnSplitMouseDown(c, e); }

        /// <summary>
        /// The legend, toolbox, monitor controls and active signal panel each forward their own
        /// Resize to a separate presenter method, so layout reacts per panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLegendResize_(object c, EventArgs e) { presenter.OnLegendResize(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolboxResize_(object c, EventArgs e) { presenter.OnToolboxResize(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitorControlsResize_(object c, EventArgs e) { presenter.OnMonitorControlsResize(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActiveSignalPanelResize_(object c, EventArgs e) { presenter.OnActiveSignalPanelResize(c, e); }

        /// <summary>
        /// Clicks on the left and right cursor labels are reported separately, so the presenter can
        /// tell the two cursors apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLeftCursorLabelClick_(object c, EventArgs e) { presenter.OnLeftCursorLabelClick(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRightCursorLabelClick_(object c, EventArgs e) { presenter.OnRightCursorLabelClick(c, e); }

        /// <summary>
        /// A change of selection in the search combo box reaches the presenter alongside the search
        /// text changes above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchComboSelectedIndexChanged_(object c, EventArgs e) { presenter.OnSearchComboSelectedIndexChanged(c, e); }

    }
}



/*
 * Boolean IO element whose constant value is edited through a checkbox. On load, the checkbox's
 * Checked and Unchecked events are hooked to one handler, which saves an undo state and then flips
 * Value; the hooks are removed on unload. A flag turns away re-entrant handler calls while a
 * toggle is in progress. DoValueBackup and RestoreValueFromBackup let callers snapshot Value and
 * write it back later.
 */
using System.Windows;
using System.Windows.Controls.Primitives;


namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements
{
    public class ConstantBooleanIoElement : BooleanIoElement
    {
        public ConstantBooleanIoElement()
        {
        }

        public ConstantBooleanIoElement(string name, string shortName) : base(name, shortName)
        {
        }

        #region === private variables ===

        /// <summary>
        /// Avoid to be called after saving the state (value/dislpay) into the UndoStack
        /// </summary>
        private bool changeViewValue;

        /// <summary>
        /// The value of the BooleanView before modifying a neighbor element
        /// </summary>
        private bool? valueBackup;

        #endregion

        #region === public methods ===

        public void DoValueBackup()
        {
            this.valueBackup = this.Value;
        }

        public void RestoreValueFromBackup()
        {
            // If DoValueBackup has never been called, nothing is restored and Value stays as it
            // is.
            if (this.valueBackup.HasValue)
            {
                this.Value = this.valueBackup.Value;
            }
        }

        #endregion

        #region === EventHandlers ===

        protected override void OnLoaded()
        {
            // Both events go to one handler, so any change of check state toggles Value.
            this.ValueCheckBox.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(this.ValueChangedHandler));
            this.ValueCheckBox.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(this.ValueChangedHandler));

            base.OnLoaded();
        }

        protected override void OnUnloaded()
        {
            // A new delegate instance still removes the handler, because delegates to the same
            // method on the same target compare equal.
            this.ValueCheckBox.RemoveHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(this.ValueChangedHandler));
            this.ValueCheckBox.RemoveHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(this.ValueChangedHandler));
            base.OnUnloaded();
        }
        #endregion


        #region === overrides ===

        protected override UIElement GetValueEditor()
        {
            return this.ValueCheckBox;
        }

        private void ValueChangedHandler(object sender, RoutedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // A re-entrant call returns at once, so one click saves one undo state and flips
                // Value once.
                if (this.changeViewValue)
                {
                    return;
                }
                this.changeViewValue = true;
                try
                {
                    // The undo state is saved before the flip, so undoing returns to the value
                    // shown before the click.
                    if (UndoRedo.Instance is IUndoRedoManager)
                    {
                        (UndoRedo.Instance as IUndoRedoManager).SaveStateToUndoStack("StoreConstantBoolValue", -1, -1);
                    }
                    this.Value = !this.Value;
                }
                finally
                {
                    // The flag is cleared in finally, so a throwing save or set does not leave the
                    // handler blocked.
                    this.changeViewValue = false;
                }
            }
        }

        protected override void ArrangeEditor(UIElement element, Size arrangeBounds)
        {
            // Measure
            double xOffsetInverter;
            if (element != null)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            else
            {
                // With a null element there is nothing to measure or arrange.
                return;
            }

            if (ValueInverter != null)
            {
                // The inverter's width plus a 3-unit gap is taken off the width used to place the
                // editor.
                xOffsetInverter = ValueInverter.DesiredSize.Width + 3;
            }
            else
            {
                xOffsetInverter = 0;
            }

            // Do the arrange
            double x = (this.DesiredSize.Width - xOffsetInverter) / 3 - element.DesiredSize.Width / 2 + 1;
            double y = this.DesiredSize.Height / 2 - element.DesiredSize.Height / 2;

            // Example: width 90 and inverter 24 give an offset of 27; (90-27)/3 = 21, and 21 -
            // 16/2 + 1 = 14, so a 16-wide editor is centred about a third of the way across.
            element.Arrange(new Rect(x, y, element.DesiredSize.Width, element.DesiredSize.Height));
        }
        #endregion
    }
}

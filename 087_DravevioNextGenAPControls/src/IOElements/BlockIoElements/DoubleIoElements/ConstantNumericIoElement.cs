using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements
{
    /// <summary>
    /// Element to hold a constant number value
    /// </summary>
    /// <seealso cref="Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements.NumericIoElement" />
    public partial class ConstantNumericIoElement : NumericIoElement
    {
        public ConstantNumericIoElement()
        {
        }

        public ConstantNumericIoElement(string name, string shortName) : base(name, shortName)
        {
        }

        /// <summary>When set, a click does not open the value editor (for elements shown read-only).</summary>
        public bool DisableValidation { get; set; }

        #region private members

        /// <summary>
        /// The number textbox
        /// </summary>
        private TextBox _numberTextBox;

        /// <summary>
        /// Whether the value is currently being written to the undo stack
        /// </summary>
        private bool _isSavingUndoState = false;

        /// <summary>
        /// The value of the element when the user starts editing the TextBox
        /// </summary>
        private double _valueWhenEditingStarted;

        /// <summary>
        /// Whether the element shows its value editor.
        /// </summary>
        private bool _hasEditor = false;

        /// <summary>
        /// The ValueBackup variable is used to save the value before issuing a ValidateStart().
        /// This is required because after the validation operations where we set the
        /// validity numbers, we need to restore the value to what it was before validation!
        /// </summary>
        private double? ValueBackup = null;

        #endregion

        #region public methods

        /// <summary>
        /// Makes a backup of the Value. To be used if this is a non-const value before performing
        /// ValidateStart() setting ValidityGrossError, ValidityNetError and ValidityTotalError properties,
        /// after which the value needs to be restored from this backup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoValueBackup()
        {
            // Only the latest backup is kept; a second call before a restore overwrites the first.
            ValueBackup = Value;
        }

        /// <summary>
        /// Restores the value from the backup. See also DoValueBackup().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreValueFromBackup()
        {
            // If no backup was ever made, the value is left untouched rather than reset.
            if (ValueBackup.HasValue)
            {
                Value = ValueBackup.Value;
            }
        }

        #endregion

        #region common overrides

        /// <summary>
        /// Called when the <see cref="BaseElement"/> is loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoaded()
        {
            base.OnLoaded();

            // The handler is added with AddHandler, so it runs on the bubbling
            // MouseLeftButtonDown, not the preview phase its name suggests.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(PreviewMouseLeftButtonDownHandler));
        }

        /// <summary>
        /// Called when the <see cref="BaseElement"/> unloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            // Removing works with a new delegate because delegates to the same instance method
            // compare equal.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(PreviewMouseLeftButtonDownHandler));
        }

        /// <summary>
        /// Handler for the MouseLeftButtonDown event. Here, we decide whether the element shows its value editor:
        /// only when it is selected and placed on a diagram.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            if (DisableValidation)
            {
                return;
            }
            // The editor is only offered when the element sits inside a DiagramHost; a loose
            // element never gets one.
            var diagramHost = this.GetParent<DiagramHost>();
            // If the element is not selected or not on a diagram, don't show the editor
            if (!IsSelected || diagramHost == null)
            {
                // Clearing the flag here lets a click on an unselected element close an editor
                // left open earlier.
                _hasEditor = false;
                return;
            }
            _hasEditor = true;
        }

        #endregion

        #region BaseElement

        /// <inheritdoc/>
        internal override UIElement ValueEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetValueEditor() as UIElement; }
        }

        /// <summary>
        /// Gets the value editor child visul;
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override UIElement GetValueEditor()
        {
            // CreateEditor is reached only after a left click on a selected element placed on a
            // diagram.
            if (_hasEditor == true)
                return CreateEditor();

            return null;
        }

        /// <summary>
        /// Creates the number editor (a TextBox with validation).
        /// </summary>
        /// <returns>
        /// The TextBox
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UIElement CreateEditor()
        {
            // The TextBox is created only once and reused afterwards.
            if (_numberTextBox != null)
            {
                // Reusing the one TextBox keeps its binding and handlers, which are wired only
                // once below.
                return _numberTextBox;
            }

            _numberTextBox = new TextBox() { Width = 75, TextAlignment = TextAlignment.Right, };
            _numberTextBox.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(HandleKeyDown), false);
            // Loaded fires every time the editor is shown again, so the start value is captured
            // anew for each edit session.
            _numberTextBox.Loaded += NumberTextBoxLoadedHandler;

            // create new binding set.
            // NOTE: Using Two-Way binding so we get both validation and data-updates to our source.
            var newBinding = new Binding(nameof(Value))
            {
                Source = this,
                Converter = new Dravevio.NextGenAP.Controls.Converters.DoubleToStringConverter(),

                ConverterCulture = CultureInfo.CurrentCulture,

                Mode = BindingMode.TwoWay,

                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // Add our custom decimal validation rule. 

            newBinding.ValidationRules.Add(new DecimalValidationRule());

            // With PropertyChanged as trigger, Value changes on every valid keystroke, so the
            // unload handler compares against the start value rather than watching the text.
            _numberTextBox.SetBinding(TextBox.TextProperty, newBinding);

            // Unloaded marks the end of an edit session and is where the undo entry is written.
            _numberTextBox.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(NumberTextBoxUnloadedHandler));
            _numberTextBox.BorderThickness = new Thickness(0);
            _numberTextBox.BorderBrush = null;
            _numberTextBox.Background = FindResource("ioValueBackgroundNormal") as Brush;
            _numberTextBox.Foreground = FindResource("ioValueLabel") as Brush;

            return _numberTextBox;
        }

        /// <summary>
        /// Handler for TextBox.Unloaded event. Here, we make sure that a changed value is written to the
        /// undo stack when the editor closes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberTextBoxUnloadedHandler(object sender, RoutedEventArgs e)
        {
            // Setting Value below can rebuild the visuals and unload the TextBox again; this guard
            // stops that from recursing or saving twice.
            if (_isSavingUndoState)
            {
                return;
            }
            _hasEditor = false;

            // An unchanged value means the editor was opened and closed without an edit, so no
            // undo entry is made.
            if (_valueWhenEditingStarted == Value) // Nothing else but a click just hapend.
            {
                return;
            }

            // Order matters: the start value is put back, the state is saved, then the new value
            // is set again, so undo returns to the value from before the edit.
            _isSavingUndoState = true;
            var newValue = Value;
            // the undo stack has to hold the value from before editing
            Value = _valueWhenEditingStarted;
            var undoRedoManager = UndoRedo.Instance as IUndoRedoManager;
            undoRedoManager.SaveStateToUndoStack("save constant value", -1, -1);
            Value = newValue;
            // The new value becomes the baseline, so a further unload without changes saves
            // nothing.
            _valueWhenEditingStarted = Value;
            _isSavingUndoState = false;
        }

        /// <summary>
        /// Handles the KeyDown event of the hosted TextBox. Here, we handle the case where the user
        /// pressed RETURN, in which case we unselect the element.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if ((sender as TextBox) != null)
            {
                if (e.Key == Key.Return)
                {
                    // Deselecting lets the editor go away, which unloads the TextBox and records
                    // the undo entry.
                    IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Arranges the value editor at the right side of the element, vertically centered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ArrangeEditor(UIElement element, Size arrangeBounds)
        {
            // Needed trik, because the TextBox did not update the UI.
            BindingExpressionBase exp = BindingOperations.GetBindingExpressionBase(_numberTextBox, TextBox.TextProperty);
            if (exp != null)
            {
                // Forcing the target refresh makes the TextBox show the current Value each time it
                // is arranged.
                exp.UpdateTarget();
            }

            // The right edges of editor and element line up; for an element 100 wide and a 75 wide
            // editor, X is 25.
            element.Arrange(new Rect(-element.DesiredSize.Width + this.DesiredSize.Width, this.DesiredSize.Height / 2 - element.DesiredSize.Height / 2, element.DesiredSize.Width, element.DesiredSize.Height));
        }

        #endregion

        /// <summary>
        /// Handler for the TextBox.Loaded event. Here, we remember the value when editing starts,
        /// focus the TextBox and select all text in it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberTextBoxLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Captured before any typing, so the undo entry holds the value from when editing
            // began.
            _valueWhenEditingStarted = Value;
            _numberTextBox.Focus();

            _numberTextBox.SelectAll();
        }
    }
}

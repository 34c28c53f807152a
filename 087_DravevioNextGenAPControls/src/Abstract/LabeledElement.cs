/*
 * Gives diagram IO elements a text label drawn above them, switching between a read-only display
 * control and an edit control. Both controls are built in the constructor and bound to this
 * element's LabelHeader and LabelContent; the edit control is bound two-way, along with
 * DisplayName and ShortName. On each measure pass both controls are removed and measured, and the
 * one matching IsEditMode is added back only inside a DiagramHost when HasLabel and IsLabelVisible
 * are both true; the arrange pass then places it above the element. Header and content changes on
 * block inputs are copied to analog and digital inputs that share the same IoElementIdentifier in
 * every sequence state, and loading pulls those values from such a peer. Mouse and keyboard
 * handlers are attached on load and removed on unload; they toggle and end edit mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Behaviors;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Models.Events;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Abstract base IOElement for all IOElements that display a label and the IO's value.
    /// </summary>
    public abstract class LabeledElement : BaseElement
    {
        /// <summary>
        /// Size that MeasureOverride reports as this element's desired size, whatever the label's
        /// size. It starts at 30 by 16 in the constructor and can be changed through
        /// SetDefaultSize.
        /// </summary>
        protected Size _defaultSize;

        /// <summary>
        /// Read-only label and editable label, one pair per instance. At most one of them is a
        /// visual child at a time, chosen anew in every MeasureOverride.
        /// </summary>
        private LabelDisplayControl _labelDisplay = new LabelDisplayControl();
        private LabelEditControl _labelEdit = new LabelEditControl();

        #region public IOElement Properties

        /// <summary>
        /// The label is shown only when this and IsLabelVisible are both true and the element sits
        /// inside a DiagramHost.
        /// </summary>
        public static DependencyProperty HasLabelProperty = DependencyProperty.Register("HasLabel", typeof(bool),
            typeof(LabeledElement), new PropertyMetadata(false, OnHasLabelBindingChanged));

        public bool HasLabel
        {
            get { return (bool)GetValue(HasLabelProperty); }
            set { SetValue(HasLabelProperty, value); }
        }

        /// <summary>
        /// MeasureOverride rebuilds the child list from this flag, so a change must invalidate the
        /// measure for the label to appear or disappear.
        /// </summary>
        private static void OnHasLabelBindingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LabeledElement element = sender as LabeledElement;
            if (element == null)
                return;

            element.InvalidateMeasure();
            element.InvalidateArrange();
        }

        public static DependencyProperty IsLabelVisibleProperty = DependencyProperty.Register("IsLabelVisible", typeof(bool),
            typeof(LabeledElement), new PropertyMetadata(false, OnIsLabelVisibleBindingChanged));

        public bool IsLabelVisible
        {
            get { return (bool)GetValue(IsLabelVisibleProperty); }
            set { SetValue(IsLabelVisibleProperty, value); }
        }

        private static void OnIsLabelVisibleBindingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LabeledElement element = sender as LabeledElement;
            if (element == null)
                return;

            element.InvalidateMeasure();
            element.InvalidateArrange();
        }

        public static DependencyProperty IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool),
            typeof(LabeledElement), new PropertyMetadata(false, OnIsEditModeChanged));

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        /// <summary>
        /// Besides invalidating its own layout, this also invalidates the enclosing DiagramHost.
        /// MeasureOverride always returns DefaultSize, so this element's desired size does not
        /// change when it switches controls, and a change in desired size is what would otherwise
        /// make the parent re-measure.
        /// </summary>
        private static void OnIsEditModeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LabeledElement labeledElement = sender as LabeledElement;
            if (labeledElement == null)
                return;

            // The routed event uses the Direct strategy, so only handlers attached to this element
            // itself receive it.
            labeledElement.RaiseEvent(new ValueChangedEventArgs<bool>((bool)e.NewValue, IsEditModeChangedEvent));

            labeledElement.InvalidateMeasure();
            labeledElement.InvalidateArrange();

            DiagramHost diagramRunner = labeledElement.GetParent<DiagramHost>();
            if (diagramRunner != null)
                diagramRunner.InvalidateMeasure();
        }

        public static RoutedEvent IsEditModeChangedEvent = EventManager.RegisterRoutedEvent("IsEditModeChanged",
            RoutingStrategy.Direct, typeof(EventHandler<ValueChangedEventArgs<bool>>), typeof(LabeledElement));

        public static DependencyProperty LabelHeaderProperty = DependencyProperty.Register("LabelHeader", typeof(string),
            typeof(LabeledElement), new PropertyMetadata(string.Empty, OnDescriptionChanged));

        public string LabelHeader
        {
            get { return (string)GetValue(LabelHeaderProperty); }
            set { SetValue(LabelHeaderProperty, value); }
        }

        /// <summary>
        /// Runs for every LabelHeader change. When the source is any block IO element, the new
        /// header is copied to each analog or digital input in every sequence state's diagram that
        /// has the same IoElementIdentifier but a different Id. Each copy fires this same callback
        /// on the target. The recursion stops because a dependency property raises its callback
        /// only when the value actually changes: peers that already hold the header are left alone.
        /// </summary>
        private static void OnDescriptionChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LabeledElement labeledElement = sender as LabeledElement;
            if (labeledElement == null)
                return;

            labeledElement.InvalidateMeasure();
            labeledElement.InvalidateArrange();

            BaseBlockIoElement ioElement = labeledElement as BaseBlockIoElement;
            if (ioElement != null)
            {
                // If the resolved host is null, propagation is skipped and only this element's
                // layout is refreshed.
                SequenceHost sequenceHost = (SequenceHost)SequenceHostHelper.Resolve().GetHost();
                if (sequenceHost != null)
                {
                    foreach (SequenceStateElement item in sequenceHost.Items.OfType<SequenceStateElement>())
                    {
                        foreach (BaseBlockIoElement input in item.DiagramHost.GetAllInputs())
                        {
                            if (!(input is AnalogIoElement) &&
                                !(input is DigitalIoElement))
                                continue;
                            if (ioElement.IoElementIdentifier != input.IoElementIdentifier)
                                continue;
                            // Skips the element itself in case it is found among the inputs, so it
                            // is not assigned its own value.
                            if (input.Id == ioElement.Id)
                                continue;

                            input.LabelHeader = ioElement.LabelHeader;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of the LabelHeader callback for LabelContent. It uses the same matching rule
        /// (analog or digital input, same IoElementIdentifier, different Id), and it also ends once
        /// every peer holds the same text.
        /// </summary>
        private static void OnLabelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LabeledElement labeledElement = sender as LabeledElement;
            if (labeledElement == null)
                return;

            labeledElement.InvalidateMeasure();
            labeledElement.InvalidateArrange();

            BaseBlockIoElement ioElement = labeledElement as BaseBlockIoElement;
            if (ioElement != null)
            {
                SequenceHost sequenceHost = (SequenceHost)SequenceHostHelper.Resolve().GetHost();
                if (sequenceHost != null)
                {
                    foreach (SequenceStateElement item in sequenceHost.Items.OfType<SequenceStateElement>())
                    {
                        foreach (BaseBlockIoElement input in item.DiagramHost.GetAllInputs())
                        {
                            if (!(input is AnalogIoElement) &&
                                !(input is DigitalIoElement))
                                continue;
                            if (ioElement.IoElementIdentifier != input.IoElementIdentifier)
                                continue;
                            if (input.Id == ioElement.Id)
                                continue;

                            input.LabelContent = ioElement.LabelContent;
                        }
                    }
                }
            }
        }

        #endregion

        #region public Unobtrusive properties

        public static DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(string),
            typeof(LabeledElement), new PropertyMetadata(string.Empty, OnLabelChanged));

        public string LabelContent
        {
            get { return (string)GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        #endregion

        #region protected Getters and Setters

        public Size DefaultSize => _defaultSize;

        /// <summary>
        /// MeasureOverride picks up the new value only on the next measure pass; this method does
        /// not invalidate the layout itself.
        /// </summary>
        protected void SetDefaultSize(Size newSize)
        {
            _defaultSize = newSize;
        }

        #endregion

        #region Abstract stuff

        /// <summary>
        /// These are called from the base constructor. An override runs before the derived class's
        /// constructor body, so it must not rely on fields that body sets.
        /// </summary>
        protected abstract Brush GetLabelBackgroundBrush();

        protected abstract Brush GetLabelTextBoxBackgroundBrush();

        protected abstract Brush GetLabelForegroundBrush();

        #endregion

        #region Constructor

        /// <summary>
        /// Both label controls take their colours from the abstract brush getters, and their text
        /// boxes are made transparent so the surrounding borders show through. The display
        /// control's bindings set no Mode. The edit control's bindings are two-way, so typing in it
        /// writes straight back into LabelHeader, LabelContent, DisplayName and ShortName, which in
        /// turn triggers propagation to peer inputs.
        /// </summary>
        protected LabeledElement()
        {
            _defaultSize = new Size(30, 16);

            _labelDisplay.DataContext = this;
            _labelEdit.DataContext = this;

            _labelDisplay.Background = GetLabelBackgroundBrush();
            _labelEdit.LabelBorder.Background = GetLabelBackgroundBrush();
            _labelEdit.LabelHeaderBorder.Background = GetLabelTextBoxBackgroundBrush();
            _labelEdit.LabelHeaderTextBox.Background = Brushes.Transparent;

            _labelEdit.LabelNameTextBlock.Background = GetLabelBackgroundBrush();
            _labelEdit.LabelNameTextBlock.Foreground = GetLabelForegroundBrush();
            _labelEdit.LabelContentBorder.Background = GetLabelTextBoxBackgroundBrush();
            _labelEdit.LabelContentTextBox.Background = Brushes.Transparent;

            Binding labelHeaderContentBinding = new Binding("LabelHeader") { Source = this };
            _labelDisplay.SetBinding(LabelControl.LabelHeaderProperty, labelHeaderContentBinding);

            Binding labelContentContentBinding = new Binding("LabelContent") { Source = this };
            _labelDisplay.SetBinding(LabelControl.LabelContentProperty, labelContentContentBinding);

            Binding labelElementBinding = new Binding("LabelHeader") { Source = this, Mode = BindingMode.TwoWay };

            _labelEdit.SetBinding(LabelControl.LabelHeaderProperty, labelElementBinding);

            Binding labelContentBinding = new Binding("LabelContent") { Source = this, Mode = BindingMode.TwoWay };

            _labelEdit.SetBinding(LabelControl.LabelContentProperty, labelContentBinding);

            Binding displayNameBinding = new Binding(nameof(DisplayName)) { Source = this, Mode = BindingMode.TwoWay };
            _labelEdit.SetBinding(LabelControl.DisplayNameProperty, displayNameBinding);

            Binding shortNameBinding = new Binding(nameof(ShortName)) { Source = this, Mode = BindingMode.TwoWay };
            _labelEdit.SetBinding(LabelControl.ShortNameProperty, shortNameBinding);
        }

        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {
            behaviors.Add(new LabelCollapseAndExpandBehavior());
        }

        #endregion Constructor

        /// <summary>
        /// Also attached to the edit control's MouseDown. Marking the press as handled keeps it
        /// from bubbling past the label to this element and its ancestors.
        /// </summary>
        private void LabelDisplay_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A click on the display label toggles IsEditMode. MeasureOverride then swaps the display
        /// control for the edit control.
        /// </summary>
        private void LabelDisplay_OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
            IsEditMode = !IsEditMode;
        }

        private void LabelEdit_OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// KeyUp bubbles up from both text boxes, so pressing Return in either one leaves edit
        /// mode. Return is the only key handled here, and the event is not marked as handled.
        /// </summary>
        private void LabelEdit_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
                IsEditMode = false;
        }

        private void LabelEdit_OnGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            textBox?.SelectAll();
        }

        /// <summary>
        /// On the first click into an unfocused text box, the press is swallowed and focus is set
        /// directly instead. GotKeyboardFocus then selects all of the text rather than the click
        /// placing a caret that would clear the selection. Once the box has focus, clicks pass
        /// through normally, and a triple click selects everything again.
        /// </summary>
        private void LabelEdit_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            if (!textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                Keyboard.Focus(textBox);
            }

            if (e.ClickCount == 3)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Wires the handlers that OnUnloaded removes again, so repeated load and unload cycles do
        /// not subscribe twice. It then copies the label from a peer input and invalidates the
        /// layout so the label is measured with its final values.
        /// </summary>
        protected override void OnLoaded()
        {
            _labelDisplay.MouseDown += LabelDisplay_OnMouseDown;
            _labelDisplay.MouseUp += LabelDisplay_OnMouseUp;

            _labelEdit.MouseDown += LabelDisplay_OnMouseDown;
            _labelEdit.MouseUp += LabelEdit_OnMouseUp;
            _labelEdit.KeyUp += LabelEdit_OnKeyUp;

            _labelEdit.LabelHeaderTextBox.GotKeyboardFocus += LabelEdit_OnGotKeyboardFocus;
            _labelEdit.LabelContentTextBox.GotKeyboardFocus += LabelEdit_OnGotKeyboardFocus;
            _labelEdit.LabelHeaderTextBox.PreviewMouseDown += LabelEdit_PreviewMouseDown;
            _labelEdit.LabelContentTextBox.PreviewMouseDown += LabelEdit_PreviewMouseDown;

            InitializeLabelBindings();

            InvalidateMeasure();
            InvalidateArrange();

            base.OnLoaded();
        }

        protected override void OnUnloaded()
        {
            _labelDisplay.MouseDown -= LabelDisplay_OnMouseDown;
            _labelDisplay.MouseUp -= LabelDisplay_OnMouseUp;

            _labelEdit.MouseDown -= LabelDisplay_OnMouseDown;
            _labelEdit.MouseUp -= LabelEdit_OnMouseUp;
            _labelEdit.KeyUp -= LabelEdit_OnKeyUp;

            _labelEdit.LabelHeaderTextBox.GotKeyboardFocus -= LabelEdit_OnGotKeyboardFocus;
            _labelEdit.LabelContentTextBox.GotKeyboardFocus -= LabelEdit_OnGotKeyboardFocus;
            _labelEdit.LabelHeaderTextBox.PreviewMouseDown -= LabelEdit_PreviewMouseDown;
            _labelEdit.LabelContentTextBox.PreviewMouseDown -= LabelEdit_PreviewMouseDown;

            // Clears any triggers on both label controls, besides detaching the handlers that
            // OnLoaded attached.
            _labelDisplay.Triggers.Clear();
            _labelEdit.Triggers.Clear();

            base.OnUnloaded();
        }

        /// <summary>
        /// Only analog and digital elements take part. The element copies LabelHeader and
        /// LabelContent from the first other analog or digital input with the same
        /// IoElementIdentifier that it finds in any sequence state, then stops. Setting them fires
        /// the change callbacks, which push the values on to any remaining peers that differ. If
        /// there is no host or no match, the element keeps its own label.
        /// </summary>
        private void InitializeLabelBindings()
        {
            if (!(this is AnalogIoElement) && !(this is DigitalIoElement))
                return;

            BaseIoElement labelBindingElement = this as BaseIoElement;
            if (labelBindingElement == null)
                return;

            var sequenceHost = SequenceHostHelper.Resolve().GetHost();
            if (sequenceHost == null)
                return;

            foreach (SequenceStateElement item in sequenceHost.Items.OfType<SequenceStateElement>())
            {
                foreach (BaseBlockIoElement input in item.DiagramHost.GetAllInputs())
                {
                    if (!(input is AnalogIoElement) &&
                        !(input is DigitalIoElement))
                        continue;
                    if (input.IoElementIdentifier != labelBindingElement.IoElementIdentifier)
                        continue;
                    if (input.Id == labelBindingElement.Id)
                        continue;

                    labelBindingElement.LabelHeader = input.LabelHeader;
                    labelBindingElement.LabelContent = input.LabelContent;
                    return;
                }
            }
        }

        /// <summary>
        /// Both controls are measured with unlimited space on every pass, even the one that stays
        /// detached, so their DesiredSize values stay current for ArrangeOverride, GetLabelSize and
        /// GetDisplayLabelSize. The label is not included in the returned size: the element reports
        /// DefaultSize, for example 30 by 16, and the label is drawn outside those bounds.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            InternalChildren.Remove(_labelDisplay);
            InternalChildren.Remove(_labelEdit);

            _labelDisplay.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            _labelEdit.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            if (this.GetParent<DiagramHost>() != null && HasLabel && IsLabelVisible)
            {
                if (IsEditMode)
                    InternalChildren.Add(_labelEdit);
                else
                    InternalChildren.Add(_labelDisplay);
            }

            Size desiredSize = DefaultSize;
            return new Size(desiredSize.Width, desiredSize.Height);
        }

        /// <summary>
        /// Places the label above the element at y = -(display label height) - 1; for a label 14
        /// high that is -15. In edit mode, the x offset is minus the edit control's width for a
        /// block input with a placeholder. For an output it is the output's own desired width, plus
        /// 6 for numeric outputs. In display mode, a placeholder of type Input gives -(label width)
        /// - X; for example, a width of 40 and X of 10 give -50. A placeholder with no parent block
        /// gives -(label width) + 20. Otherwise x stays 0.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (this.GetParent<DiagramHost>() == null)
                return arrangeSize;

            double rightMargin = 0d;

            BaseBlockIoElement inputElement = this as BaseBlockIoElement;
            BaseDiagramOutputElement outputElement = this as BaseDiagramOutputElement;

            if (!HasLabel || !IsLabelVisible)
                return arrangeSize;

            Size labelValueMeasure;

            if (IsEditMode)
            {
                if (inputElement != null && inputElement.Placeholder != null)
                {
                    labelValueMeasure = _labelEdit.DesiredSize;
                    rightMargin = -labelValueMeasure.Width;
                }
                else if (outputElement != null)
                {
                    labelValueMeasure = outputElement.DesiredSize;
                    rightMargin = labelValueMeasure.Width;

                    if (outputElement is NumericDiagramOutput)
                        rightMargin += 6d;
                }

                // The vertical offset uses the display control's height even for the edit control,
                // so both start at the same top edge.
                _labelEdit.Arrange(new Rect(rightMargin, -_labelDisplay.DesiredSize.Height - 1,
                    _labelEdit.DesiredSize.Width, _labelEdit.DesiredSize.Height));

                return arrangeSize;
            }

            if (inputElement != null && inputElement.Placeholder != null)
            {
                if (inputElement.Placeholder.Type == BlockIoPlaceholderType.Input)
                {
                    labelValueMeasure = _labelDisplay.DesiredSize;
                    rightMargin = -labelValueMeasure.Width - inputElement.X;
                }
                else if (inputElement.Placeholder.ParentBlock == null)
                {
                    labelValueMeasure = _labelDisplay.DesiredSize;
                    rightMargin = -labelValueMeasure.Width + 20;
                }
            }

            _labelDisplay.Arrange(new Rect(rightMargin, -_labelDisplay.DesiredSize.Height - 1,
                _labelDisplay.DesiredSize.Width, _labelDisplay.DesiredSize.Height));

            return arrangeSize;
        }

        /// <summary>
        /// A blank header is always replaced by DisplayName. A non-blank header is rebuilt only for
        /// the four parameter types, compared by exact type, so subclasses do not match. For
        /// example, ShortName "M1" and DisplayName "Speed" give "M1.Speed", or just "Speed" when
        /// ShortName equals DefaultShortName. All other types keep a header that is already set.
        /// </summary>
        protected override void OnDisplayNameOrShortNameChanged()
        {
            Type valueType = GetType();

            if (string.IsNullOrWhiteSpace(LabelHeader))
            {
                LabelHeader = DisplayName;
                return;
            }

            if (valueType == typeof(ParameterBooleanIoElement) ||
                valueType == typeof(ParameterNumericIoElement) ||
                valueType == typeof(ParameterBooleanDiagramOutput) ||
                valueType == typeof(ParameterNumericDiagramOutput))
            {
                if (ShortName != DefaultShortName)
                    LabelHeader = (ShortName + "." + DisplayName);
                else
                    LabelHeader = DisplayName;
            }
        }

        /// <summary>
        /// Copies the four label properties onto the base copy, but not IsEditMode, so the copy
        /// starts in display mode. Setting the header and content on the copy fires their change
        /// callbacks, which for block IO elements run the propagation to peer inputs.
        /// </summary>
        public override BaseElement DeepCopy()
        {
            LabeledElement element = base.DeepCopy() as LabeledElement;
            if (element == null)
                return null;

            element.LabelHeader = LabelHeader;
            element.LabelContent = LabelContent;
            element.HasLabel = HasLabel;
            element.IsLabelVisible = IsLabelVisible;

            return element;
        }

        /// <summary>
        /// Print mode hides the label by clearing IsLabelVisible, and leaving print mode sets it to
        /// true, whatever value it had before.
        /// </summary>
        protected override void SetPrintMode(bool printModeValue)
        {
            IsLabelVisible = !printModeValue;
            base.SetPrintMode(printModeValue);
        }

        /// <summary>
        /// Returns the display label's last measured size, even while editing.
        /// </summary>
        /// <summary>Draws the element again in the colours of the host's new work mode.</summary>
        public void OnWorkModeChanged()
        {
            InvalidateVisual();
        }

        public Size GetDisplayLabelSize()
        {
            return _labelDisplay == null ? new Size() : _labelDisplay.DesiredSize;
        }

        /// <summary>
        /// Reports the size of whichever control matches IsEditMode. The returned size stays fresh
        /// because MeasureOverride measures both controls on every pass. It is a zero Size only if
        /// the control field is null.
        /// </summary>
        public Size GetLabelSize()
        {
            if (IsEditMode && _labelEdit != null)
                return _labelEdit.DesiredSize;
            
            return _labelDisplay != null ? _labelDisplay.DesiredSize : new Size();
        }
    }
}

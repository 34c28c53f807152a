/*
 * Draws one state of a sequence as a fixed 140 by 28 rounded pill. Inside a SequenceHost, a prefix
 * of ShortName plus Order sits on the left and the DisplayName to its right. The name appears as
 * trimmed read-only text, or as an inline TextBox after a mouse-up on a selected state in
 * Configuration or ReplayTimer work mode. Each state owns a DiagramHost whose WorkMode is bound to
 * the SequenceHost's WorkMode through the two host property callbacks. MeasureOverride swaps the
 * editor and viewer children, ArrangeOverride places them using the prefix width, and OnRender
 * draws the shape and rebuilds that prefix text. Deleting a state saves an undo snapshot, removes
 * transition outputs by order number, renumbers later states and publishes change messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Behaviors;
using Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Converters;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Io;
using Dravevio.NextGenAP.Core.Models;

using Core.Lib.BaseClass;
using Core.Lib.Extensions;

using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.SequenceElements
{
    public class SequenceStateElement : BaseElement, IOrdered, ISelectable, IStateExtractable
    {
        /// <summary>
        /// Distance by which the white selection backdrop in OnRender extends past the pill on each
        /// side. It is static and writable, so a change affects every state.
        /// </summary>
        public static double SelectionRectMargins = 7;
        public const double SpaceBetweenStates = 56;
        /// <summary>
        /// MeasureOverride returns this size whatever the constraint. _circleRadius is derived from
        /// it only once, in the constructor.
        /// </summary>
        public Size DefaultSize = new Size(140, 28);

        /// <summary>
        /// Half of DefaultSize.Height (28 / 2 = 14). It is the corner radius that gives the pill
        /// semicircular ends, and the left inset of the prefix text.
        /// </summary>
        private double _circleRadius;

        /// <summary>
        /// Set by a mouse-up on a selected state and cleared by Return, CloseNameEditor, another
        /// mouse-up or a rename. While it is false, GetNameEditor returns null and MeasureOverride
        /// shows the viewer.
        /// </summary>
        private bool _editorModeEnabled;
        /// <summary>
        /// Built on first access to Viewer and never reset, so its width stays as computed from the
        /// prefix text at that moment.
        /// </summary>
        private UIElement viewer;
        /// <summary>
        /// The "ShortName + Order + space" prefix text. OnRender replaces it on each render, and
        /// its Width decides where the name editor and viewer start.
        /// </summary>
        private FormattedText _formattedText;
        /// <summary>
        /// Created once by GetNameEditor and reused each time the editor opens again.
        /// </summary>
        private TextBox textEditor;
        private Viewbox viewbox;
        /// <summary>
        /// Guards TextEditor_Unloaded against re-entry while DisplayName is swapped for the undo
        /// snapshot.
        /// </summary>
        private bool _isRestoringName = false;
        /// <summary>
        /// DisplayName as it was when the editor loaded, compared on unload to detect a rename.
        /// </summary>
        private string _oldName;

        #region Dependency Properties

        /// <summary>
        /// Setting this links the host back to this state and binds its WorkMode to this state's
        /// SequenceHost.
        /// </summary>
        public static DependencyProperty DiagramHostProperty = DependencyProperty.Register("DiagramHost", typeof(DiagramHost), typeof(SequenceStateElement), new PropertyMetadata(null, new PropertyChangedCallback(OnDiagramHostChanged)));

        private static void OnDiagramHostChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            // A cleared host is ignored, so the old host keeps its back-reference and binding.
            if (e.NewValue == null)
                return;

            var diagramHost = e.NewValue as DiagramHost;
            if (diagramHost == null)
            {
                Logger.Instance.Error("SequenceStateElement is set for the host.");
                return;
            }

            diagramHost.ParentSequenceState = d as SequenceStateElement;
            if (diagramHost.ParentSequenceState == null)
                return;

            // The binding source is the SequenceHost at this moment. During construction that is
            // still unset, so SequenceHostChanged rebinds later.
            diagramHost.SetBinding(BaseHost.WorkModeProperty, new Binding("WorkMode") { Source = diagramHost.ParentSequenceState.SequenceHost });
        }

        public static DependencyProperty SequenceHostProperty = DependencyProperty.Register("SequenceHost", typeof(SequenceHost), typeof(SequenceStateElement), new PropertyMetadata(null, new PropertyChangedCallback(SequenceHostChanged)));

        /// <summary>
        /// Rebinds the existing DiagramHost's WorkMode to the new SequenceHost. Setting a binding
        /// replaces the earlier one on the same property, so only the latest host drives the mode.
        /// It relies on DiagramHost being set already, which the constructor ensures.
        /// </summary>
        private static void SequenceHostChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var stateElement = d as SequenceStateElement;
            if (stateElement == null)
                return;

            DiagramHost diagramHost = stateElement.DiagramHost;
            if (diagramHost == null)
            {
                Logger.Instance.Error("SequenceStateElement is set for the host.");
                return;
            }

            diagramHost.ParentSequenceState = d as SequenceStateElement;
            if (diagramHost.ParentSequenceState == null)
                return;

            diagramHost.SetBinding(BaseHost.WorkModeProperty, new Binding("WorkMode") { Source = e.NewValue });
        }
        /// <summary>
        /// Is the state active
        /// </summary>
        public static DependencyProperty IsActiveProperty = DependencyProperty.Register(
                                                                            nameof(IsActive), 
                                                                            typeof(bool), 
                                                                            typeof(BaseElement),
                                                                            new PropertyMetadata(false, IsActiveChanged));

        /// <summary>
        /// Raised when the active state changes
        /// </summary>
        public static RoutedEvent IsActiveChangedEvent = EventManager.RegisterRoutedEvent(
                                                                            "IsActiveChanged",
                                                                            RoutingStrategy.Direct,
                                                                            typeof(EventHandler),
                                                                            typeof(SequenceStateElement));

        /// <summary>
        /// Raises the direct routed event, so only handlers on this element receive it. It then
        /// invalidates layout and rendering, so OnRender redraws with the active brushes.
        /// </summary>
        private static void IsActiveChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var stateElement = (BaseElement)d;

            var newEventArgs = new RoutedEventArgs(IsActiveChangedEvent);
            stateElement.RaiseEvent(newEventArgs);
            stateElement.InvalidateMeasure();
            stateElement.InvalidateArrange();
            stateElement.InvalidateVisual();
        }

        #endregion

        /// <summary>The comment section the state was read with from a program file.</summary>
        public object OriginalComment { get; set; }

        public SequenceHost SequenceHost
        {
            get { return (SequenceHost)GetValue(SequenceHostProperty); }
            set { SetValue(SequenceHostProperty, value); }
        }


        public DiagramHost DiagramHost
        {
            get { return (DiagramHost)GetValue(DiagramHostProperty); }
            set { SetValue(DiagramHostProperty, value); }
        }

        /// <summary>
        /// Indicates, whether the state is active
        /// </summary>
        
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceStateElement" /> class.
        /// </summary>
        public SequenceStateElement()
        {
            // Prefix drawn before the order number. For example, "Action" with Order 3 is drawn as
            // "Action3 ".
            ShortName = "Action";

            DisplayName = string.Empty;
            // Assigning the host runs OnDiagramHostChanged, which links the new host to this
            // state.
            DiagramHost = new DiagramHost();

            // With the default height of 28, this gives 14.
            _circleRadius = DefaultSize.Height / 2;
        }

        /// <summary>
        /// Initializes the behaviors of the control
        /// </summary>
        /// <param name="behaviors">The behaviors collection</param>
        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {
            // Both behaviors are added before the base behaviors, so they come first in the
            // collection.
            behaviors.Add(new SequenceStateElementDragBehavior());
            behaviors.Add(new SequenceStateSnappingBehavior());
            base.InitializeBehaviors(behaviors);
        }

        /// <summary>
        /// Called when the Loaded event of the FrameworkElement occurs
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Removing before adding keeps the handlers from doubling if Loaded fires again. A new
            // delegate with the same target and method removes the earlier one, because delegates
            // compare by target and method.
            this.RemoveHandler(OrderChangedEvent, new EventHandler(StateElementOrderChanged));
            this.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(RaiseMouseDown));
            this.AddHandler(OrderChangedEvent, new EventHandler(StateElementOrderChanged));
            this.AddHandler(MouseUpEvent, new MouseButtonEventHandler(RaiseMouseDown));
        }

        /// <summary>
        /// Called when the <see cref="FrameworkElement.Unloaded" /> event of the element occurs
        /// </summary>
        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            this.RemoveHandler(OrderChangedEvent, new EventHandler(StateElementOrderChanged));
            this.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(RaiseMouseDown));
        }

        #region Event handlers
        /// <summary>
        /// Attached to MouseUp despite its name. While the editor is open, any mouse-up closes it.
        /// Otherwise a mouse-up on a selected state inside a host in Configuration or ReplayTimer
        /// mode opens it. In any other case only the invalidation below happens.
        /// </summary>
        private void RaiseMouseDown(object sender, MouseButtonEventArgs e)
        {
            var sequenceHost = this.GetParent<SequenceHost>();
            if (_editorModeEnabled)
            {
                _editorModeEnabled = false;
            }
            else if (IsSelected && sequenceHost != null
                     && (sequenceHost.WorkMode == ApWorkMode.Configuration || sequenceHost.WorkMode == ApWorkMode.ReplayTimer))
            {
                _editorModeEnabled = true;
            }
            // Remeasuring makes MeasureOverride swap the editor and viewer children to match the
            // new mode.
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }
        /// <summary>
        /// Any order change refreshes the order numbers of the transition outputs of all states,
        /// not just this one.
        /// </summary>
        private void StateElementOrderChanged(object sender, EventArgs e)
        {
            UpdateOrderNumbersOfStOutputs();
        }
        #endregion

        #region Arrange & Measure

        /// <summary>
        /// Removes every TextBox and Viewbox child, then adds exactly one: the editor or the
        /// viewer. The editor needs a host, selection and editor mode together. If selection is
        /// lost while editor mode stays on, the viewer is shown.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var sequenceHost = this.GetParent<SequenceHost>();

            // The children are collected first, because removing them inside the foreach would
            // change InternalChildren while it is being enumerated.
            var container = new List<UIElement>();

            foreach (var item in InternalChildren)
                if (item.GetType() == typeof(TextBox) || item.GetType() == typeof(Viewbox))
                    container.Add(item as UIElement);

            foreach (UIElement element in container)
                InternalChildren.Remove(element);

            if (sequenceHost != null && IsSelected && Editor != null)
            {
                // Measuring with unlimited space makes DesiredSize the natural text size, which
                // ArrangeEditor uses to center the box vertically.
                Editor.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                InternalChildren.Add(Editor);
            }
            else if (Viewer != null)
            {
                Viewer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                InternalChildren.Add(Viewer);
            }

            // The base measure result is ignored, and DefaultSize is returned, so the state is
            // always 140 by 28.
            base.MeasureOverride(DefaultSize);

            // A tooltip exists only while the viewer is shown inside a SequenceHost. While editing
            // it is removed, and it is rebuilt on each measure.
            if (InternalChildren.Contains(Viewer) && this.GetParent<SequenceHost>() != null)
                ToolTip = CreateToolTip();
            else
                ToolTip = null;

            return DefaultSize;
        }
        /// <summary>
        /// Creates a tooltip to be shown, when hovering over the state element
        /// </summary>
        /// <returns></returns>
        private ToolTip CreateToolTip()
        {
            // The foreground and the template come from resources, so the tooltip follows the
            // current theme.
            TextBlock toolTipText = GetToolTipText();
            toolTipText.Foreground = FindResource(ResourceKeys.ForegroundColorBrushKey) as Brush;

            ToolTip toolTip = new ToolTip();
            toolTip.Content = toolTipText;
            toolTip.Template = FindResource(ResourceKeys.ToolTipTemplateKey) as ControlTemplate;            
            
            return toolTip;
           
        }
        /// <summary>
        /// Creates a textblock containing the tooltip content
        /// </summary>
        /// <returns>A textblock containing the tooltip text</returns>
        private TextBlock GetToolTipText()
        {
            // An empty DisplayName gives an empty TextBlock. Otherwise a Run bound to DisplayName
            // keeps the tooltip text current after renames.
            TextBlock toolTipContent = new TextBlock();
            Run textRun = new Run();

            if (string.IsNullOrEmpty(DisplayName))
            {
                return toolTipContent;
            }

            textRun.SetBinding(Run.TextProperty, new Binding("DisplayName")
            {
                Source = this,                
            });

            toolTipContent.Inlines.Add(textRun);
           
            return toolTipContent;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Only a child currently in InternalChildren is positioned. The positioning sets
            // Canvas attached properties on it before the base arrange.
            if (Viewer != null)
            {
                if (InternalChildren.Contains(Viewer))
                    ArrangeViewer(Viewer, arrangeSize);
            }

            if (Editor != null)
            {
                if (InternalChildren.Contains(Editor))
                    ArrangeEditor(Editor, arrangeSize);
            }

            base.ArrangeOverride(arrangeSize);
            return arrangeSize;
        }

        /// <summary>
        /// The name editor, if the editor mode is enabled.
        /// </summary>
        internal UIElement Editor
        {
            // Null unless editor mode is on. The first access in editor mode builds the TextBox.
            get { return GetNameEditor(); }
        }

        /// <summary>
        /// The name viewer.
        /// </summary>
        internal UIElement Viewer
        {
            get
            {
                if (viewer == null)
                    viewer = GetNameViewer();
                return viewer;
            }
        }

        /// <summary>
        /// Edit name container.
        /// </summary>
        private UIElement GetNameEditor()
        {
            // Builds the editor once. Its width is 140 − 2 × 14 − prefix width − 4; a prefix 50
            // wide gives 58. It reads _formattedText, which GetNameViewer or OnRender must already
            // have created.
            if (!_editorModeEnabled)
                return null;

            if (textEditor != null)
                return textEditor;

            double editorWidth = DefaultSize.Width - _circleRadius * 2 - _formattedText.Width - 4;

            this.textEditor = new TextBox();
            textEditor.MinWidth = editorWidth;
            textEditor.MaxWidth = editorWidth;
            textEditor.FontSize = 13;
            textEditor.VerticalAlignment = VerticalAlignment.Center;
            textEditor.BorderThickness = new Thickness(0);
            textEditor.BorderBrush = null;
            textEditor.Background = new SolidColorBrush(Colors.White);
            textEditor.Foreground = new SolidColorBrush(Colors.Black);
            // Limits a typed name to 32 characters.
            textEditor.MaxLength = 32;

            Binding nameBinding = new Binding("DisplayName");
            nameBinding.Source = this;
            nameBinding.Mode = BindingMode.TwoWay;
            // With the PropertyChanged trigger, every keystroke is written to DisplayName. So on
            // unload DisplayName already holds the edited name, while _oldName holds the original.
            nameBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            textEditor.SetBinding(TextBox.TextProperty, nameBinding);

            textEditor.AddHandler(UnloadedEvent, new RoutedEventHandler(TextEditor_Unloaded));
            // The KeyDown handler is skipped when another handler has already marked the event
            // handled.
            textEditor.AddHandler(KeyDownEvent, new KeyEventHandler(TextEditor_KeyDown), false);
            textEditor.Loaded += TextEditor_Loaded;

            return this.textEditor;
        }

        /// <summary>
        /// Name view container.
        /// </summary>
        protected UIElement GetNameViewer()
        {
            // The viewbox is built once. Its width is fixed from the prefix width at that time, by
            // the same formula as the editor.
            if (this.viewbox != null)
                return this.viewbox;

            Typeface typeface = ResourceConstants.DefaultTypeface;

            // Creates the prefix here only if OnRender has not done so yet; the width calculation
            // below needs it.
            if (_formattedText == null)
            {
                this._formattedText = new FormattedText(ShortName + Order + " ",
                                                        System.Globalization.CultureInfo.CurrentCulture,
                                                        FlowDirection.LeftToRight,
                                                        typeface,
                                                        13,
                                                        Brushes.Black,
                                                        this.GetPixelsPerDip());
            }

            double viewerWidth = DefaultSize.Width - _circleRadius * 2 - _formattedText.Width - 4;

            this.viewbox = new Viewbox() { MinWidth = viewerWidth };
            viewbox.MaxWidth = viewerWidth;
            // With Stretch.None the text keeps font size 13 instead of being scaled to fit.
            viewbox.Stretch = Stretch.None;

            var textBlock = new TextBlock() { FontSize = 13 };
            textBlock.MinWidth = viewerWidth;
            textBlock.FontFamily = typeface.FontFamily;
            textBlock.Foreground = GetFontBrush();

            Binding binding = new Binding("DisplayName");
            binding.Source = this;
            binding.Mode = BindingMode.OneWay;

            // Inside a SequenceHost the name is trimmed to the space right of the prefix.
            // Elsewhere the full name is bound.
            if (this.GetParent<SequenceHost>() != null)
                binding.Converter = new TrimmedTextConverter(viewerWidth, typeface, 13);

            textBlock.SetBinding(TextBlock.TextProperty, binding);

            viewbox.Child = textBlock;

            // Both are made invisible to hit testing, so clicks on the name reach the state
            // element and its mouse-up handler.
            textBlock.IsHitTestVisible = false;
            viewbox.IsHitTestVisible = false;

            // sets placement of toolTip
            ToolTipService.SetPlacement(this, PlacementMode.Mouse);
            // sets showing time to 6 min
            ToolTipService.SetShowDuration(this, 360000);
            // shows the tool tip 600 ms after mouse hover
            ToolTipService.SetInitialShowDelay(this, 600);
            // makes it possible to show tool tip if control is disabled
            ToolTipService.SetShowOnDisabled(this, true);

            return this.viewbox;
        }

        private void TextEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return closes the editor. Removing the editor from the children in the next
            // measure unloads it, which runs TextEditor_Unloaded.
            if (!(sender is TextBox))
                return;

            if (e.Key != Key.Return)
                return;

            _editorModeEnabled = false;
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        private void TextEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Records the name before editing. Focusing and selecting all makes typing replace the
            // whole name.
            _oldName = DisplayName;
            textEditor.Focus();
            textEditor.SelectAll();
        }

        private void TextEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            // Does nothing while a swap is in progress, and nothing when the name did not change.
            if (_isRestoringName)
                return;

            if (_oldName == DisplayName)
                return;

            // The undo stack must hold the pre-edit name. So DisplayName goes back briefly to the
            // old value for the snapshot, then the new name is applied again. For example, "Fill"
            // renamed to "Drain" is set back to "Fill", saved, then set to "Drain".
            _editorModeEnabled = false;
            _isRestoringName = true;

            // Restore the old name for the undo snapshot, then apply the new one again.
            string newName = DisplayName;
            DisplayName = _oldName;
            ((IUndoRedoManager)UndoRedo.Instance).SaveStateToUndoStack("State renamed", -1, -1);
            DisplayName = newName;

            // The new name becomes the base for the next edit.
            _oldName = DisplayName;
            _isRestoringName = false;
        }

        protected void ArrangeEditor(UIElement element, Size arrangeBounds)
        {
            if (element == null)
                return;

            // Positions the textEditor field rather than the parameter. Left is 14 + prefix width
            // + 4, just right of the prefix. Top is 14 − height / 2, which centers it vertically.
            Canvas.SetLeft(textEditor, _circleRadius + _formattedText.Width + 4);
            Canvas.SetTop(textEditor, DefaultSize.Height / 2 - textEditor.DesiredSize.Height / 2);
        }

        protected void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element == null)
                return;

            // The viewer is always centered vertically in the 28-pixel height.
            Canvas.SetTop(this.viewbox, DefaultSize.Height / 2 - this.viewbox.DesiredSize.Height / 2);

            // Inside a host, the name is placed left-aligned after the prefix. MinWidth is set to
            // the viewbox width so the text fills that space.
            if (this.GetParent<SequenceHost>() != null)
            {
                Canvas.SetLeft(this.viewbox, _circleRadius + _formattedText.Width + 4);

                var textBlock = this.viewbox.Child as TextBlock;
                if (textBlock == null)
                    return;

                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.MinWidth = this.viewbox.DesiredSize.Width;
                return;
            }

            // Outside a host no prefix is drawn, so the name is centered in the 140-pixel width
            // and its MinWidth reset to 0.
            Canvas.SetLeft(this.viewbox, DefaultSize.Width / 2 - element.DesiredSize.Width / 2);

            var centeredTextBlock = this.viewbox.Child as TextBlock;
            if (centeredTextBlock == null)
                return;

            centeredTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            centeredTextBlock.MinWidth = 0.0;
        }

        #endregion

        #region Brushes

        /// <summary>
        /// Gets the fill brush according the current state of the control.
        /// </summary>
        /// <value>The fill brush.</value>
        public Brush FillBrush
        {
            get
            {
                // Always the same resource. OnRender replaces it when the state is active or
                // selected.
                return FindResource(ResourceKeys.MonitorStateBackgroundBrushKey) as Brush;
            }
        }

        private Brush GetFontBrush()
        {
            // Selected and active uses the selected border brush; only active uses the monitor
            // background brush. Selected without active, and neither, keep the default font brush.
            Brush brush = FindResource(ResourceKeys.StateElementFontBrushKey) as Brush;
            if (IsSelected)
            {
                if (IsActive)
                {
                    brush = FindResource(ResourceKeys.StateElementBorderSelectedBrushKey) as Brush;
                }
            }
            else if (IsActive)
            {
                brush = FindResource(ResourceKeys.MonitorStateBackgroundBrushKey) as Brush;
            }
            return brush;
        }

        /// <summary>
        /// The viewer text's Foreground is not bound, so OnRender calls this to reapply the brush
        /// after IsSelected or IsActive changes.
        /// </summary>
        private void UpdateNameForeground()
        {
            if (this.viewbox == null)
                return;

            var textBlock = this.viewbox.Child as TextBlock;
            if (textBlock == null)
                return;

            textBlock.Foreground = GetFontBrush();
        }

        #endregion

        protected override void OnRender(DrawingContext dc)
        {
            Brush fillBrush = FillBrush;
            // Fill priority is active, then selected, then the default. The border is the selected
            // brush only when selected.
            if (IsActive)
            {
                fillBrush = FindResource(ResourceKeys.MonitorStateBoarderActiveBrushKey) as Brush;
            }
            else if (IsSelected)
            {
                fillBrush = FindResource(ResourceKeys.StateElementBorderSelectedBrushKey) as Brush;
            }

            Brush borderBrush;
            if (IsSelected)
            {
                borderBrush = FindResource(ResourceKeys.StateElementBorderSelectedBrushKey) as Brush;
            }
            else
            {
                borderBrush = FindResource(ResourceKeys.MonitorStateBackgroundBrushKey) as Brush;
            }

            var backgroundBrush = new SolidColorBrush(Colors.White);

            UpdateNameForeground();
            Viewer.InvalidateVisual();
            Brush fontBrush = GetFontBrush();

            var controlWidth = DefaultSize.Width;
            var controlHeight = DefaultSize.Height;

            // A selected state inside a host gets a white backdrop 7 pixels beyond each edge, with
            // a corner radius of 14 + 3.5 = 17.5.
            if (IsSelected && SequenceHost != null)
            {
                dc.DrawRoundedRectangle(backgroundBrush, null, 
                    new Rect(-SelectionRectMargins, -SelectionRectMargins, controlWidth + SelectionRectMargins*2, controlHeight + SelectionRectMargins*2),
                    _circleRadius + SelectionRectMargins/2, _circleRadius + SelectionRectMargins/2);

                // Draw Panel to hide out of Range areas
                var width = SequenceHost.ActualWidth - X - controlWidth + _circleRadius;
                // The strip starts at 140 − 14 = 126 and reaches the host's right edge. For a host
                // 800 wide and X = 200, the width is 800 − 200 − 140 + 14 = 474. It is drawn only
                // when positive.
                if (width > 0)
                    dc.DrawRectangle(backgroundBrush, null, new Rect(controlWidth - _circleRadius, -SelectionRectMargins, width, controlHeight + SelectionRectMargins*2));
            }

            var borderPen = new Pen(borderBrush, 2.0);
            dc.DrawRoundedRectangle(fillBrush, borderPen, new Rect(0, 0, controlWidth, controlHeight), _circleRadius, _circleRadius);

            // The prefix is rebuilt on every render, so a new Order shows at once. The cached
            // viewer keeps the width computed from the earlier prefix.
            var entireString = ShortName + Order + " ";

            this._formattedText = new FormattedText(entireString,
                                                    System.Globalization.CultureInfo.CurrentCulture,
                                                    FlowDirection.LeftToRight,
                                                    ResourceConstants.DefaultTypeface,
                                                    13,
                                                    fontBrush,
                                                    this.GetPixelsPerDip());

            if (this.GetParent<SequenceHost>() != null)
            {
                // The prefix is drawn only inside a SequenceHost, at x = 14, and centered
                // vertically.
                dc.DrawText(_formattedText, new Point(_circleRadius, DefaultSize.Height / 2 - _formattedText.Height / 2));
            }
        }


        #region Functions

        /// <summary>
        /// Outside a SequenceHost nothing happens. The undo snapshot is saved before any change, so
        /// undoing restores the state together with its transitions.
        /// </summary>
        public void DeleteElement()
        {
            if (SequenceHost != null)
            {
                ((IUndoRedoManager)UndoRedo.Instance).SaveStateToUndoStack("State deleted", -1, -1);

                // Delete all state transition outputs of this state.
                foreach (var diagramOutputElement in DiagramHost.GetAllDiagramOutputElements())
                {
                    if (diagramOutputElement is StateTransitionDiagramOutput stateTransitionDiagramOutput)
                    {
                        stateTransitionDiagramOutput.DeleteElement(false, false);
                    }
                }

                // Taken before the state is removed from Items. The same list is used for the
                // transition cleanup, renumbering and position reset.
                var otherStates = SequenceHost.GetSequenceStates().Where(i => !i.Equals(this)).ToList();

                // Delete the state transition outputs of the remaining states which lead to the deleted state.
                foreach (SequenceStateElement state in otherStates)
                {
                    var connections = new List<BaseConnectionElement>();
                    foreach (var diagramOutputElement in state.DiagramHost.GetAllDiagramOutputElements())
                    {
                        if (diagramOutputElement is StateTransitionDiagramOutput stateTransitionDiagramOutput)
                        {
                            // Transition outputs of other states are matched by their Order
                            // against this state's Order. Others are skipped.
                            if (stateTransitionDiagramOutput.Order != Order)
                                continue;

                            // The block IO element is read before the output is deleted.
                            var blockIoElement = stateTransitionDiagramOutput.DiagramOutputPlaceholder.ParentIoElement as BaseBlockIoElement;

                            connections.AddRange(stateTransitionDiagramOutput.DeleteElement(false, false));

                            if (blockIoElement == null)
                                continue;
                            if (blockIoElement.Placeholder == null)
                                continue;
                            if (blockIoElement.Placeholder.ParentBlock == null)
                                continue;
                            // The block's own OutputPlaceholder is kept. Any other placeholder
                            // used by the deleted output is removed from its block.
                            if (blockIoElement.Placeholder.Equals(blockIoElement.Placeholder.ParentBlock.OutputPlaceholder))
                                continue;

                            stateTransitionDiagramOutput.DiagramOutputPlaceholder.ParentBlock.RemoveOutputPlaceholder(blockIoElement.Placeholder);
                        }
                    }
                    // The connections returned by the deletions are queued on that state's
                    // DiagramHost for a later refresh.
                    if (connections.Any())
                        state.DiagramHost.ConnectionsWaitingRefresh.AddRange(connections);
                }
          
                SequenceHost.Items.Remove(this);

                // Decrease the order numbers of the states which are right of the deleted state.
                foreach (SequenceStateElement state in otherStates.Where(i => i.Order > Order))
                {
                    state.Order = state.Order - 1;
                    state.InvalidateVisual();
                }

                foreach (SequenceStateElement state in otherStates)
                {
                    state.X = -1;
                    state.Y = -1;
                }
                SequenceHost.ValidatePositionsOfStates();

                var remainingStates = SequenceHost.GetSequenceStates().ToList();
                // Subscribers receive the list of states remaining after the removal, for this
                // host's channel and drive node.
                Messager.Instance.Publish(new SequenceStatesChangedMessage(SequenceHost.Channel, SequenceHost.DriveNode, remainingStates));

                SequenceHost.RefreshConnections(SequenceHost.Connections, null, false);

                Messager.Instance.Publish(new DiagramOutputListChangedMessage());
            }
        }

        /// <summary>
        /// Updates the order numbers of all state transition outputs to the order of their target states.
        /// </summary>
        public void UpdateOrderNumbersOfStOutputs()
        {
            // Walks every state of the host, not just this one. It skips states without a
            // DiagramHost and outputs without a ParentState, and copies ParentState.Order onto
            // each remaining output.
            if (SequenceHost == null)
                return;

            foreach (SequenceStateElement state in SequenceHost.GetSequenceStates())
            {
                if (state.DiagramHost == null)
                    continue;

                foreach (var stateTransitionOutput in state.DiagramHost.GetAllStateTransitionOutputElements())
                {
                    if (stateTransitionOutput.ParentState == null)
                        continue;

                    stateTransitionOutput.Order = stateTransitionOutput.ParentState.Order;
                }
            }
        }

        /// <summary>
        /// Closes the edit name container.
        /// </summary>
        public void CloseNameEditor()
        {
            // Reading Editor returns null when editor mode is off, so the call then does nothing.
            // Otherwise clearing the mode and remeasuring swaps the viewer back in.
            if (Editor == null)
                return;

            _editorModeEnabled = false;
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// The order of the state elements.
        /// </summary>
        int IOrdered.Order
        {
            // Forwards to the inherited Order, so ordering code and rendering share one value.
            get => Order;
            set => Order = value;
        }

        /// <summary>
        /// Whether the state is selected.
        /// </summary>
        bool ISelectable.IsSelected
        {
            // Forwards to the inherited IsSelected, which drives the editor, the brushes and the
            // backdrop.
            get => IsSelected;
            set => IsSelected = value;
        }
        #endregion

        public override Point GetPivotPoint() 
        {
                // The top center of this rectangle is the point (X + Bounds.Width / 2, Y + 40).
                return new Rect(this.X, this.Y + 40, this.Bounds.Width, this.Bounds.Height - 80).GetTopCenter();
        }
        
        protected override void SetPrintMode(bool printModeValue)
        {
            // The state's own DiagramHost is switched before the base applies print mode to the
            // element.
            DiagramHost.IsPrintMode = printModeValue;
            base.SetPrintMode(printModeValue);
        }
    }
}

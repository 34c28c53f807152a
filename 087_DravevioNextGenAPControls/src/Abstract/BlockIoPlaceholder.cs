using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Models.Events;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// The base class for an Input or Output on a block element.
    /// It contains at least one InputElement or OutputElement.
    /// </summary>
    public abstract class BlockIoPlaceholder : BaseElement
    {
        /// <summary>
        /// Declared to indicate that an diagram out element has been removed
        /// </summary>
        public static readonly RoutedEvent DiagramOutputClearedEvent = EventManager.RegisterRoutedEvent(
            "DiagramOutputCleared",
            RoutingStrategy.Bubble,
            typeof(EventHandler<ValueChangedEventArgs<BaseDiagramOutputElement>>),
            typeof(BlockIoPlaceholder));

        /// <summary>
        /// Declared to indicate that a diagram out element has been set
        /// </summary>
        public static readonly RoutedEvent DiagramOutputSetEvent = EventManager.RegisterRoutedEvent(
            "DiagramOutputSet",
            RoutingStrategy.Bubble,
            typeof(EventHandler<ValueChangedEventArgs<BaseDiagramOutputElement>>),
            typeof(BlockIoPlaceholder));
        protected Type _ioElementType;

        /// <summary>
        /// Is used for shadow instances of the elements. So we can asume sizes an show tge elements in the toolbox
        /// </summary>
        protected static Dictionary<Type, BaseIoElement> _shadowInstanceIoElements = new Dictionary<Type, BaseIoElement>();

        /// <summary>
        /// Initializes with the intialize content function which must be overloaded in subclass
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected BlockIoPlaceholder()
        {
            this.InitializeContent();

            Messager.Instance.Subscribe<ConnectionHolderRemovedMessage>(this.OnConnectionHolderRemoved);
        }

        /// <summary>
        /// Builds the placeholder's own content; subclasses override it.
        /// </summary>
        protected virtual void InitializeContent()
        {
            Children.Add(_label);
        }

        /// <summary>The placeholder's name, shown beside it on the block.</summary>
        private readonly System.Windows.Controls.TextBlock _label = new System.Windows.Controls.TextBlock();

        internal Size MeasureTextBlockSize()
        {
            _label.Text = DisplayName;
            _label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return _label.DesiredSize;
        }

        internal void SetTextBlockLeft(double x) => System.Windows.Controls.Canvas.SetLeft(_label, x);

        internal void SetTextBlockTop(double y) => System.Windows.Controls.Canvas.SetTop(_label, y);

        #region Properties

        public BlockIoPlaceholderState State { get; set; }

        /// <summary>Width the placeholder's element takes beside the block, such as a value shown next to it.</summary>
        public double MaxAdditionalGraphicalWidth => IoElement?.DesiredSize.Width ?? 0d;

        private BaseIoElement _ioElement;

        /// <summary>
        /// Backing field for <see cref="Type" />.
        /// </summary>
        private BlockIoPlaceholderType type;

        /// <summary>
        ///  Gets the type of the block io placeholder (in/out enum)
        /// </summary>
        public BlockIoPlaceholderType Type
        {
            get => this.type;
            internal set => this.type = value;
        }

        private BlockElement _parentBlock;
        /// <summary>
        /// Gets the parent block of this element
        /// </summary>
        public BlockElement ParentBlock
        {
            get => this._parentBlock;
            set
            {
                this._parentBlock = value;
                this.OnParentBlockSet(value);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnParentBlockSet(BlockElement parentBlock)
        {
        }

        private BaseIoElement _parentIoElement;


        public BaseIoElement ParentIoElement
        {
            get => this._parentIoElement;
            set
            {
                this._parentIoElement = value;
                this.OnParentIoElementSet(value);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnParentIoElementSet(BaseIoElement parentIoElement)
        {
        }

        /// <summary>
        /// gets or sets the io element beeing shown within this placeholder
        /// </summary>
        public BaseIoElement IoElement
        {
            get => this._ioElement;
            protected set
            {
                // The new element takes this placeholder's X and Y only when it differs from the
                // current one, so setting the same element again keeps whatever position it
                // already has.
                if (!object.Equals(this._ioElement, value) && value != null)
                {
                    value.X = this.X;
                    value.Y = this.Y;
                }

                this._ioElement = value;

                this.OnIoElementSet(value);
            }
        }

        /// <summary>
        /// retrieves the fill brush of the inner io element
        /// </summary>
        public Brush FillBrush => this.IoElement?.FillBrush;

        /// <summary>
        /// retrieves the border brush of the inner io element
        /// </summary>
        public Brush BorderBrush => this.IoElement?.BorderBrush;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnIoElementSet(BaseIoElement ioElement)
        {
        }

        #endregion

        public Type IoElementType => this._ioElementType;

        /// <summary>
        /// Sets the io element into this placeholder
        /// </summary>
        /// <param name="element"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetIoElement(BaseIoElement element)
        {
            // A null element clears the slot and raises DiagramOutputClearedEvent with a null
            // value, even when the slot held a block io element rather than a diagram output.
            if (element == null)
            {
                if (this.IoElement != null)
                    this.InternalChildren.Remove(this.IoElement);
                this.IoElement = null;

                var args = new ValueChangedEventArgs<BaseDiagramOutputElement>(null, DiagramOutputClearedEvent)
                { Source = this.ParentIoElement };
                this.RaiseEvent(args);

                // CARE order is important otherwise parent site layout changes dont render if io is updated
                this.ParentIoElement?.InvalidateMeasure();
                this.ParentIoElement?.InvalidateArrange();

                return;
            }
            // Block io elements are checked first. An element of a type matching neither base
            // class, or not assignable to IoElementType, is logged and leaves the current
            // IoElement unchanged.
            if (element.GetType().IsSubclassOf(typeof(BaseBlockIoElement)))
            {
                // The element must be exactly IoElementType or derive from it.
                if (this.IoElementType == element.GetType() ||
                    element.GetType().IsSubclassOf(this.IoElementType))
                {
                    // Unlike the diagram output branch, this raises no routed event and
                    // invalidates this placeholder's layout rather than the parent io element's.
                    this.IoElement = element as BaseBlockIoElement;
                    this.InvalidateMeasure();
                    this.InvalidateArrange();

                    return;
                }

                Logger.Instance.Error($"Set IoElement (within Dravevio.NextGenAP.Controls.Abstract.BlockIoPlaceholder) failed because the elememt must be a subtype of {this.IoElementType.FullName}");
                return;
            }
            if (element.GetType().IsSubclassOf(typeof(BaseDiagramOutputElement)))
            {
                if (this.IoElementType == element.GetType() ||
                    element.GetType().IsSubclassOf(this.IoElementType))
                {
                    this.IoElement = element as BaseDiagramOutputElement;

                    // The event source is set to the parent io element, so bubbling handlers see
                    // that element rather than this placeholder as the origin.
                    var setArgs = new ValueChangedEventArgs<BaseDiagramOutputElement>(
                        (BaseDiagramOutputElement)this.IoElement, DiagramOutputSetEvent)
                    { Source = this.ParentIoElement };
                    this.RaiseEvent(setArgs);
                    //  CARE order is important otherwise parent site layout changes dont render if io is updated
                    this.ParentIoElement?.InvalidateMeasure();
                    this.ParentIoElement?.InvalidateArrange();

                    return;
                }

                Logger.Instance.Error($"Set IoElement (within Dravevio.NextGenAP.Controls.Abstract.BlockIoPlaceholder) failed because the elememt must be a subtype of {this.IoElementType.FullName}");
                return;
            }

            Logger.Instance.Error("Set IoElement failed because the element is neither a block io element nor a diagram output element.");
        }


        #region IoGroup

        private BaseIoGroup _ioGroup;

        /// <summary>
        /// Gets or sets the io-group where this placeholder element is contained
        /// </summary>
        public BaseIoGroup IoGroup
        {
            get => this._ioGroup;
            set => this._ioGroup = value;
        }

        #endregion

        #region Clicking overlay

        public Rect BlockIoElementBounds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                BaseIoElement ioElement;

                if (this.IoElement == null)
                {
                    // With no io element set, the bounds come from the shared shadow instance for
                    // this type. The indexer throws if InitializeShadowInstanceElement was never
                    // called for _ioElementType.
                    ioElement = _shadowInstanceIoElements[this._ioElementType];
                }
                else
                    ioElement = this.IoElement;

                if (ioElement == null)
                    return default(Rect);

                // Measuring with infinite space yields the element's natural size, which then sits
                // at this placeholder's own X and Y.
                ioElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                var size = ioElement.DesiredSize;
                return new Rect(this.X, this.Y, size.Width, size.Height);
            }
        }

        public Size BlockIoElementSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => _shadowInstanceIoElements?[this._ioElementType].DefaultSize ?? default(Size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GetShadowInstanceInputData(PathFigure path, Point pos)
        {
            // Like the other shadow helpers, this reads the shared shadow instance, so all
            // placeholders of the same io element type draw through one object.
            var element = _shadowInstanceIoElements[_ioElementType] as IBlockIoPlaceholderDrawing;
            if (element == null)
            {
                Logger.Instance.Error("Drawing the shadow instance failed because the io element doesn't implement the drawing interface.");
                return;
            }
            element.DrawInputPlaceholder(path, pos);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal PlaceholderDrawingData GetShadowInstanceInputData(Point pos)
        {
            var element = _shadowInstanceIoElements[_ioElementType] as IBlockIoPlaceholderDrawing;
            if (element == null)
            {
                Logger.Instance.Error("Drawing the shadow instance failed because the io element doesn't implement the drawing interface.");
                return null;
            }
            return element.GetInputPlaceholderDrawingData(pos);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GetShadowInstanceBlockIoElementData(ref PathFigure path)
        {
            var element = _shadowInstanceIoElements[_ioElementType] as IBlockIoPlaceholderDrawing;
            if (element == null)
            {
                Logger.Instance.Error("Drawing the shadow instance failed because the io element doesn't implement the drawing interface.");
                return;
            }
            element.DrawBlockIoElement(ref path);
        }
        #endregion

        /// <summary>
        /// Initializes the shadow instance io placeholder for the given io element type
        /// </summary>
        /// <param name="ioElementType"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitializeShadowInstanceElement(Type ioElementType)
        {
            // Shadow instances are created once per io element type and shared across all
            // placeholders through the static dictionary, so later calls for the same type do
            // nothing.
            if (_shadowInstanceIoElements.ContainsKey(ioElementType))
                return;

            // The type needs a public parameterless constructor. A type that isn't a BaseIoElement
            // is skipped silently and leaves no entry, so later lookups for it throw.
            var shadowElement = Activator.CreateInstance(ioElementType) as BaseIoElement;
            if (shadowElement == null)
                return;

            // Behaviors are detached because the shadow instance is only measured and drawn, never
            // placed in the live diagram.
            shadowElement.DetachBehaviors();
            shadowElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            // The shadow instance is measured before it is stored, so its DesiredSize is ready for
            // toolbox sizing.
            _shadowInstanceIoElements.Add(ioElementType, shadowElement);
        }


        /// <summary>
        /// Gets the inner io element in order to paint it within <see cref="IoPlaceholderOverlayBehavior"/>.
        /// </summary>
        /// <param name="path">Is the geometry to add the overlay too</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GetShadowInstanceDiagramOutData(ref PathFigure path)
        {
            var diagramOutput = _shadowInstanceIoElements[_ioElementType] as IDiagramOutputElementDrawing;
            // The "is" check already fails for null, so detaching may safely run before the null
            // check below.
            if (diagramOutput is BaseElement)
            {
                (diagramOutput as BaseElement).DetachBehaviors();
            }
            if (diagramOutput == null)
            {
                Logger.Instance.Error("Drawing the diagram output overlay failed because the shadow instance isn't a diagram output element.");
                return;
            }
            diagramOutput.DrawDiagramOutputElement(ref path);
        }

        /// <summary>
        /// Overrides the default deep copy by copying the inner content and the type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BaseElement DeepCopy()
        {
            var copy = base.DeepCopy() as BlockIoPlaceholder;
            if (copy == null)
                return null;

            // The io group is deep copied, so the copy never shares its group with this
            // placeholder.
            if (this.IoGroup != null)
                copy.IoGroup = this.IoGroup.DeepCopy() as BaseIoGroup;

            // we need to clone the child elements of this placeholder aswell
            if (this.IoElement != null)
            {
                // In print mode, a copied io element that is not a BaseBlockIoElement ends up null
                // in the copy.
                if (this.IsPrintMode)
                    copy.IoElement = this.IoElement.DeepCopy() as BaseBlockIoElement;
                else
                    copy.IoElement = this.IoElement.DeepCopy() as BaseIoElement;
            }

            copy.Type = this.Type;

            return copy;
        }

        /// <summary>
        /// Creates a shallow copy of this io placeholder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override BaseElement ShallowCopy()
        {
            // The shallow copy keeps only a shallow copy of the io group. Io element, type and
            // position are left at their defaults.
            var shallowCopy = Activator.CreateInstance(this.GetType()) as BlockIoPlaceholder;
            shallowCopy.DetachBehaviors();
            shallowCopy.IoGroup = (BaseIoGroup)this.IoGroup?.ShallowCopy();
            return shallowCopy;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Rect GetBounds()
        {
            // The result is this placeholder's position offset by the parent block. It needs
            // ParentBlock to be set, and it measures the io element twice through
            // BlockIoElementBounds.
            return new Rect(this.X + this.ParentBlock.X, this.Y + this.ParentBlock.Y,
                this.BlockIoElementBounds.Width, this.BlockIoElementBounds.Height);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint)
        {
            if (this.IoElement == null) return new Size();

            this.IoElement.Measure(constraint);
            // The default size is returned rather than the measured DesiredSize, so the slot keeps
            // a fixed footprint whatever the constraint.
            return this.IoElement.DefaultSize;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Point GetPivotPoint()
        {
            Rect bounds;

            // A block io element supplies its own pivot point. Other content uses the bounds edge:
            // the right center for outputs and the left center for inputs.
            if (this.IoElement is BaseBlockIoElement blockIoElement)
            {
                return blockIoElement.GetPivotPoint();
            }

            bounds = this.GetBounds();

            // Any type other than Input is treated as an output side.
            if (this.Type != BlockIoPlaceholderType.Input)
                return bounds.GetRightCenter();

            return bounds.GetLeftCenter();
        }

        /// <summary>Stops listening for removed connection holders, for a placeholder that is dropped.</summary>
        public void Unregister()
        {
            Messager.Instance.Unsubscribe<ConnectionHolderRemovedMessage>(this.OnConnectionHolderRemoved);
        }

        #region Implement BlockIoPlaceholder.OnConnectionHolderRemoved

        /// <summary>
        /// Removes the connections of this placeholder from its diagram host when the placeholder has been removed
        /// </summary>
        /// <param name="msg"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConnectionHolderRemoved(ConnectionHolderRemovedMessage msg)
        {
            // Each placeholder subscribes in its constructor, so every instance receives every
            // removal message and acts only when the removed element is itself.
            switch (msg.Element)
            {
                case BlockIoPlaceholder placeholder when placeholder.Equals(this):
                    var diagramHost = placeholder.GetParent<DiagramHost>();
                    if (diagramHost != null)
                    {
                        diagramHost.RemoveConnections(placeholder);
                        break;
                    }
                    Logger.Instance.Error(@"OnConnectionHolderRemoved failed because 
the DiagramHost can't be resolved from this io placeholder
any parents.");
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Foreground PrintMode

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void SetPrintMode(bool printModeValue)
        {
            // Print mode also reaches a diagram output nested inside a block io element, and the
            // io group, before the base handling runs.
            if (this.IoElement != null)
            {
                this.IoElement.IsPrintMode = printModeValue;
            }

            if (this.IoElement is BaseBlockIoElement blockIoElement &&
                blockIoElement.DiagramOutputPlaceholder?.IoElement != null)
            {
                blockIoElement.DiagramOutputPlaceholder.IoElement.IsPrintMode = printModeValue;
            }

            if (this.IoGroup != null)
            {
                this.IoGroup.IsPrintMode = printModeValue;
            }

            base.SetPrintMode(printModeValue);
        }

        #endregion

        /// <summary>
        /// gets the flag, if the block contains a diaramout as its io element 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasDiagramOutput()
        {
            // Only output slots can carry a diagram output. It counts only when the block io
            // element's own diagram output placeholder holds an element.
            if (this.Type != BlockIoPlaceholderType.Output)
                return false;

            return this.IoElement is BaseBlockIoElement blockIoElement &&
                   blockIoElement.DiagramOutputPlaceholder?.IoElement != null;
        }
    }
}

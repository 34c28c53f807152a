using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    /// <summary>
    /// Generic block io placeholders.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract partial class BlockIoPlaceholder<T> : BlockIoPlaceholder where T : BaseIoElement
    {
        #region Public Properties

        /// <summary>
        /// <see cref="BaseIoElement"/> containing the IO of DT model.
        /// </summary>
        public new T IoElement
        {
            get 
            {
                // Reads through a cast, so this returns null when the base holds nothing or holds
                // an element that is not a T.
                return base.IoElement as T;
            }
            set
            {
                // Stores into the base property, so the typed and untyped views always share one
                // value.
                base.IoElement = value;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// On DT IO element set.
        /// </summary>
        /// <param name="ioElement"></param>
        protected override void OnIoElementSet(BaseIoElement ioElement)
        {
            // Links the element back to this holder: block IO elements through Placeholder,
            // diagram outputs through DiagramOutputPlaceholder. A null element, or any other
            // element type, gets no back-link.
            if (ioElement is BaseBlockIoElement)
            {
                (ioElement as BaseBlockIoElement).Placeholder = this;
            }
            else if (ioElement is BaseDiagramOutputElement)
            {
                (ioElement as BaseDiagramOutputElement).DiagramOutputPlaceholder = this;
            }
        }
        #endregion

        /// <summary>
        /// Default constructor with specified <see cref="BaseIoElement"/> and <see cref="BlockIoPlaceholderType"/>.
        /// </summary>
        /// <param name="ioElement">The given <see cref="BaseIoElement"/>.</param>
        /// <param name="type">The given <see cref="BlockIoPlaceholderType"/>.</param>
        /// <summary>
        /// An empty placeholder of the given direction; its shadow element of type T is what it
        /// draws until an element is set.
        /// </summary>
        protected BlockIoPlaceholder(BlockIoPlaceholderType type)
        {
            Type = type;
            _ioElementType = typeof(T);
            InitializeShadowInstanceElement(typeof(T));
        }

        protected BlockIoPlaceholder(T ioElement, BlockIoPlaceholderType type) : this(type)
        {
            // Runs after the type-only constructor, so the holder is fully set up before an
            // element is assigned and linked to it.
            IoElement = ioElement;
        }
    }

    /// <summary>
    /// Numeric diagram output.
    /// </summary>
    public partial class NumericDiagramOutputPlaceholder : BlockIoPlaceholder<NumericDiagramOutput>
    {
        public NumericDiagramOutputPlaceholder() : base(BlockIoPlaceholderType.Output)
        {
        }
    }

    /// <summary>
    /// Boolean diagram output.
    /// </summary>
    public partial class BooleanDiagramOutputPlaceholder : BlockIoPlaceholder<BooleanDiagramOutput>
    {
        public BooleanDiagramOutputPlaceholder() : base(BlockIoPlaceholderType.Output)
        {
        }
    }

    /// <summary>
    /// Numeric Placeholder.
    /// </summary>
    public abstract partial class NumericInputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="ioElement"></param>
        /// <param name="type"></param>
        protected NumericInputPlaceholder(NumericIoElement ioElement, BlockIoPlaceholderType type) : base(ioElement, type) { }
    }
}

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Represents the block input output placeholder type options.
    /// </summary>
    public enum BlockIoPlaceholderType
    {
        /// <summary>
        /// Block input placeholder type.
        /// </summary>
        Input,

        /// <summary>
        /// Block output placeholder type.
        /// </summary>
        Output
    }

    /// <summary>
    /// Whether an input placeholder of a block is shown or kept hidden.
    /// </summary>
    public enum BlockIoPlaceholderState
    {
        Visible,
        Hidden
    }
}

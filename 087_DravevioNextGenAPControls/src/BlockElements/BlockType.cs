namespace Dravevio.NextGenAP.Controls.BlockElements
{
    /// <summary>
    /// Enumerates the block type variants.
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// Boolean block, usually representing a decision or termination value.
        /// </summary>
        Boolean,

        /// <summary>
        /// Numeric block, usually representing a timer.
        /// </summary>
        Numeric
    }
}

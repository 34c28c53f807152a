namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Represents the IO display mode options.
    /// </summary>
    public enum IoDisplayMode
    {
        /// <summary>
        /// IO Name/Short Name display mode type.
        /// </summary>
        ShortName = 0,

        /// <summary>
        /// IO Value display mode type.
        /// </summary>
        Value,

        /// <summary>
        /// IO Address display mode type.
        /// </summary>
        Address
    }
}

namespace Core.Lib.UserControls.MessageWindowServices
{
    /// <summary>
    /// Specifies how a message's content is displayed.
    /// </summary>
    public enum ContentDisplayMethod
    {
        /// <summary>
        /// Tasks content is displayed
        /// </summary>
        TaskResults,

        /// <summary>
        /// Buller points are displayed
        /// </summary>
        BulletPoints,

        /// <summary>
        /// The whole content is displayed opposed to BulletPoints where word wrapping happens.
        /// </summary>
        ScrollableMessage,
        // Layouts Core shows messages in.
        Text,
        EmbeddedPlainText,
        TextAndList
    }
}

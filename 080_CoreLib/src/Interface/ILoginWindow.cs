namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface ILoginWindow.
    /// </summary>
    public interface ILoginWindow
    {
        /// <summary>
        /// Gets Username.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Gets Password.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Gets or sets MaxLength.
        /// </summary>
        int MaxLength { get; set; }

        /// <summary>
        /// Show().
        /// </summary>
        bool Show();
    }
}

namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface IChangePassword.
    /// </summary>
    public interface IChangePassword
    {
        /// <summary>
        /// Gets OldPassword.
        /// </summary>
        string OldPassword { get; }

        /// <summary>
        /// Gets NewPassword1.
        /// </summary>
        string NewPassword1 { get; }

        /// <summary>
        /// Gets NewPassword2.
        /// </summary>
        string NewPassword2 { get; }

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

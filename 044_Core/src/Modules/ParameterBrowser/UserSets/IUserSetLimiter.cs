using System.Windows;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Limit the user sets count.
    /// Each drive may provide it's own implementation with different maximums.
    /// </summary>
    public interface IUserSetLimiter
    {
        /// <summary>
        /// Determines whether the user sets count was already reached.
        /// </summary>
        /// <param name="parent">Parent window for the message box.</param>
        /// <returns>True if maximum was reached, otherwise false.</returns>
        bool IsLimitReached(Window parent = null);
    }
}

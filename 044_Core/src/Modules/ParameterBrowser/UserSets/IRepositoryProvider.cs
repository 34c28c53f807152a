namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Provides user set repository view models.
    /// </summary>
    public interface IRepositoryProvider
    {
        /// <summary>
        /// Gets the empty repository view model.
        /// </summary>
        IUserSetRepositoryViewModel EmptyViewModel { get; }

        /// <summary>
        /// Creates a new repository view model.
        /// </summary>
        IUserSetRepositoryViewModel CreateUserSetViewModel();
    }
}

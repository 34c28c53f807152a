namespace Core.Lib.UnicosLoader.Managers
{
    /// <summary>
    /// Interface that helps other classes to synchronously work with non-reentrant packageLoader library functions.
    /// </summary>
    public interface IResourceCounter
    {
        /// <summary>
        /// Due to the fact that the package loading library features are not reentrant, only one request can be done at a time.
        /// This method is blocking till the previous request is finished.
        /// </summary>
        /// <param name="resourceNumber">An identifier</param>
        /// <returns>It must be released when isn't used anymore!!!</returns>
        int TakeOrWait(int resourceNumber);

        /// <summary>
        /// It has to be called after the request is finished and resources can be released /ie. added to the pool of free resources/
        /// </summary>
        /// <param name="resourceNumber">An identifier</param>
        int Release(int resourceNumber);

        /// <summary>
        /// Resets the helper.
        /// </summary>
        void Reset();
    }
}

namespace Core.Lib.Threading
{
    using System;
    using System.Windows.Threading;

    /// <summary>
    /// Interface for the Dispatcher proxy.
    /// </summary>
    public interface IDispatcherProxy
    {
        /// <summary>
        /// Indicates whether the thread associated with this
        /// Dispatcher is in the modal state.
        /// </summary>
        bool IsThreadModal { get; }

        /// <summary>
        /// Executes the specified delegate asynchronously with the specified arguments
        /// on the thread that the System.Windows.Threading.Dispatcher was created on
        /// with normal System.Windows.Threading.DispatcherPriority.
        /// </summary>
        /// <param name="method">Parameterless method to invoke.</param>
        /// <param name="args">Arguments to pass to the method.</param>
        /// <returns>Representation of the operation.</returns>
        DispatcherOperation BeginInvoke(Delegate method, params object[] args);

        /// <summary>
        /// Executes the specified delegate asynchronously with the specified priority and arguments
        /// on the thread the System.Windows.Threading.Dispatcher was created on.
        /// </summary>
        /// <param name="method">Delegate to a method that takes no arguments.</param>
        /// <param name="priority">Priority of the method invocation.</param>
        /// <param name="args">Arguments to pass to the method.</param>
        /// <returns>Representation of the operation.</returns>
        DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority = DispatcherPriority.Normal, params object[] args);

        /// <summary>
        /// Executes the specified delegate asynchronously with the specified arguments
        /// on the thread that the System.Windows.Threading.Dispatcher was created on
        /// with System.Windows.Threading.DispatcherPriority set to System.Windows.Threading.DispatcherPriority.Normal.
        /// </summary>
        /// <param name="action">Parameterless action to invoke.</param>
        /// <param name="args">Arguments to pass to the method.</param>
        /// <returns>Representation of the operation.</returns>
        DispatcherOperation BeginInvoke(Action action, params object[] args);

        /// <summary>
        /// Executes the specified delegate asynchronously with the specified priority and arguments
        /// on the thread the System.Windows.Threading.Dispatcher was created on.
        /// </summary>
        /// <param name="action">Method that takes no arguments.</param>
        /// <param name="priority">Priority of the method invocation.</param>
        /// <param name="args">Arguments to pass to the method.</param>
        /// <returns>Representation of the operation.</returns>
        DispatcherOperation BeginInvoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal, params object[] args);

        /// <summary>
        /// Determines whether the calling thread is the thread associated with this Dispatcher.
        /// </summary>
        /// <returns>true if the calling thread is the thread associated with this Dispatcher; otherwise, false.</returns>
        bool CheckAccess();

        /// <summary>
        /// Checks if out Dispatcher object was assigned or not.
        /// Used before CheckAccess() and BeingInvoke().
        /// </summary>
        /// <returns>
        /// True if reference to Windows Dispatcher object was set. Otherwise false.
        /// </returns>
        bool DispatcherAssigned();

        /// <summary>
        /// Executes the specified delegate synchronously on the thread the System.Windows.Threading.Dispatcher was created on.
        /// </summary>
        /// <typeparam name="TResult">Templated type of the result value from the callback.</typeparam>
        /// <param name="callback">A delegate that contains a method to be called in the context of the thread for the System.Windows.Threading.Dispatcher.</param>
        /// <returns>The return value from the delegate being invoked or null if the delegate has no return value.</returns>
        TResult Invoke<TResult>(Func<TResult> callback);

        /// <summary>
        /// Executes a Delegate with no input parameters while at Microsoft defined priority on the Dispatcher.
        /// </summary>
        /// <param name="callback">Action delegate to be invoked.</param>
        void Invoke(Action callback);

        /// <summary>
        /// Executes a Delegate with no input parameters while at a user supplied priority on the Dispatcher.
        /// </summary>
        /// <param name="callback">Action delegate to be invoked.</param>
        /// <param name="priority">Supplied priority level for the callback.</param>
        void Invoke(Action callback, DispatcherPriority priority = DispatcherPriority.Normal);
    }
}

using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Definition of extension methods for commands and command classes.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Executes the command without a parameter.
        /// </summary>
        /// <param name="source">The command to execute.</param>
        /// <exception cref="System.ArgumentNullException">if the <see cref="ICommand"/> is <c>null</c>.</exception>
        public static void Execute(this ICommand source)
        {
            // A null source is rejected here, before the parameterless call could turn into a null
            // dereference.
            if (null == source)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Passes null as the parameter, so the command sees the same input as an explicit call
            // with null.
            source.Execute(null);
        }
    }
}

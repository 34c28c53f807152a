/*
 * Writes messages to log4net loggers looked up by name, and builds a text description of a method
 * call from the current call stack. ArgumentsProjection asks GetMethodByFrame for the method two
 * frames up, which is whoever called ArgumentsProjection. It pairs each declared parameter of that
 * method with the value passed at the same position, then lists any surplus values after the
 * parameters. Matching is by position only, so callers must pass values in the same order as their
 * own parameters.
 */
namespace DRAVEVIO.DriveStartup.Extensions
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;
    using log4net;

    public static class LogExtension
    {
        /// <summary>
        /// Each call fetches the logger by name from LogManager; this class keeps no logger of its
        /// own between calls.
        /// </summary>
        public static void LogError(string loggerName, string message)
        {
            LogManager.GetLogger(loggerName).Error(message);
        }

        public static void LogInformation(string loggerName, string message)
        {
            LogManager.GetLogger(loggerName).Info(message);
        }

        public static void LogWarning(string loggerName, string message)
        {
            LogManager.GetLogger(loggerName).Warn(message);
        }

        public static class Formatter
        {   
            /// <summary>
            /// For a caller Foo(int a, string b) that passes (5, null, x), the output pairs
            /// parameter a with 5 and b with the null placeholder, then lists x under its runtime
            /// type.
            /// </summary>
            public static string ArgumentsProjection(params object[] args)
            {
                // Frame 0 is GetMethodByFrame and frame 1 is this method, so index 2 reaches the
                // method that called ArgumentsProjection.
                var stackMethodInfo = GetMethodByFrame(2);

                if (stackMethodInfo == null)
                {
                    return string.Empty;
                }

                var builder = new StringBuilder();

                if (stackMethodInfo.DeclaringType != null)
                {
                    builder.Append(stackMethodInfo.DeclaringType.FullName);
                    builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5134));
                }

                builder.Append(stackMethodInfo.Name);
                builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5142));

                // Parameters come from the caller's reflected signature, not from args, so their
                // count can differ from args.Length.
                var argsArray = stackMethodInfo.GetParameters();

                for (var i = 0; i < argsArray.Length; i++)
                {
                    // If ToString throws on a parameter or value, the exception text is written in
                    // its place, so one bad argument does not stop the rest of the projection.
                    try
                    {
                        builder.Append(argsArray[i].ToString());
                        builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5148));

                        // A value that was not passed (fewer args than parameters) and a null
                        // value get the same placeholder text.
                        if (args.Length > i && args[i] != null)
                        {
                            builder.Append(args[i].ToString());
                        }
                        else
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5158));
                        }
                        
                        // The separator goes only between entries, never after the last parameter.
                        if (i < argsArray.Length - 1)
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5170));
                        }
                    }
                    catch (Exception e)
                    {
                        builder.Append(e.ToString());
                        if (i < argsArray.Length - 1)
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5170));
                        }
                    }
                }

                builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5178));

                // Starts where the declared parameters end, so it runs only when more values were
                // passed than the caller declares. These have no parameter name, so their runtime
                // type is shown instead, which is empty for null.
                for (int p = argsArray.Length; p < args.Length; )
                {
                    try
                    {
                        var currentArg = args[p];

                        var argTypeName = new StringBuilder();
                        argTypeName.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5186));
                        argTypeName.Append(currentArg != null ? currentArg.GetType().ToString() : string.Empty);
                        argTypeName.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5202));
                        builder.Append(argTypeName.ToString());

                        builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5148));
                        
                        if (args.Length > p && currentArg != null)
                        {
                            builder.Append(currentArg.ToString());
                        }
                        else
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5158));
                        }
                        
                        // Surplus entries run to the end of args, so the last-entry check uses
                        // args.Length rather than the parameter count.
                        if (p < args.Length - 1)
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5170));
                        }
                    }
                    catch (Exception e)
                    {
                        builder.Append(e.ToString());
                        if (p < args.Length - 1)
                        {
                            builder.Append(nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(5170));
                        }
                    }

                    p++;
                }
                
                return builder.ToString();
            }

            /// <summary>
            /// The default of 1 returns the method that called GetMethodByFrame; each higher index
            /// steps one caller further up the stack.
            /// </summary>
            public static MethodBase GetMethodByFrame(int frameIndex = 1)
            {
                var stackTrace = new StackTrace();

                return stackTrace.GetFrame(frameIndex).GetMethod();
            }
        }
    }
}

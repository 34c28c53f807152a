using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.StepDesigner.Core.Api;
using System;
using System.Windows;

namespace StepDesignerLauncherModule
{
    /// <summary>
    /// Represents a Step Designer launcher instance.
    /// </summary>
    public class StepDesignerLauncher : IStepDesignerLauncher, IDisposable
    {
        // Indicator that the object has been disposed.
        private bool _disposed;
        // Flag to indicate whether the Step Designer window has been closed or not.
        private bool _designerWindowOpen;

        private IStepDesignerModule _module = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="StepDesignerLauncher"/> class.
        /// </summary>
        public StepDesignerLauncher(IStepDesignerModule module)
        {
            // The module is held until Shutdown, which releases it and sets this field to null.
            _module = module;
            // Register for the closed event to track whether the designer window is open.
            _module.StepDesignerClosed += new EventHandler(OnStepDesignerClosed);
        }

        /// <summary>
        /// Gets a boolean value indicating whether this object has been disposed.
        /// </summary>
        public bool IsDisposed { get { return _disposed; } }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Shutdown();
        }

        /// <summary>
        /// Launches the Step Designer without any arguments.
        /// </summary>
        public void Launch()
        {
            // An empty array starts the designer with no switches.
            string[] argArray = new string[0];

            Launch(argArray);
        }

        /// <summary>
        /// Launches the Step Designer with the specified arguments.
        /// </summary>
        /// <param name="mode">The launch mode.</param>
        public void Launch(string mode)
        {
            StepDesignerArgumentsBuilder builder = new StepDesignerArgumentsBuilder();

            builder.SetMode(mode);

            string[] argArray = builder.Build();

            Launch(argArray);
        }

        /// <summary>
        /// Launches the Step Designer with the specified arguments.
        /// </summary>
        /// <param name="mode">The launch mode.</param>
        /// <param name="packagePath">The step package to load.</param>
        /// <param name="projectPath">The project path to open.</param>
        public void Launch(string mode, string packagePath, string projectPath)
        {
            StepDesignerArgumentsBuilder builder = new StepDesignerArgumentsBuilder();

            builder.SetMode(mode).SetPackageToLoad(packagePath).SetProjectToOpen(projectPath);

            string[] argArray = builder.Build();

            Launch(argArray);
        }

        /// <summary>
        /// Launches the Step Designer with the specified arguments.
        /// </summary>
        /// <param name="mode">The launch mode.</param>
        /// <param name="packagePath">The step package to load.</param>
        /// <param name="projectPath">The project path to open.</param>
        /// <param name="stepToOpen">The step to open.</param>
        public void Launch(string mode, string packagePath, string projectPath, string stepToOpen)
        {
            StepDesignerArgumentsBuilder builder = new StepDesignerArgumentsBuilder();

            builder.SetMode(mode).SetPackageToLoad(packagePath).SetProjectToOpen(projectPath).SetStepToOpen(stepToOpen);

            string[] argArray = builder.Build();

            Launch(argArray);
        }

        /// <summary>
        /// Shuts down the Step Designer gracefully.
        /// </summary>
        public void Shutdown()
        {
            if (_disposed == false)
            {
                if (_module != null)
                {
                    // Unsubscribing with a new delegate still works because delegates for the same
                    // method and target compare equal. This stops the module from keeping this
                    // launcher alive.
                    _module.StepDesignerClosed -= new EventHandler(OnStepDesignerClosed);

                    // The module may already be disposed elsewhere, so it is stopped and disposed
                    // only if it is still live.
                    if (_module.IsDisposed == false)
                    {
                        _module.Stop();
                        _module.Dispose();
                    }

                    _module = null;
                }

                // Setting this flag last makes repeated Shutdown or Dispose calls do nothing.
                _disposed = true;
            }
        }

        /// <summary>
        /// Handler that deals with the StepDesignerClosed event. Sets the service flag accordingly.
        /// </summary>
        /// <param name="s">The instance publishing the event.</param>
        /// <param name="evt">The arguments of the event.</param>
        private void OnStepDesignerClosed(object s, EventArgs evt)
        {
            // This is the only place the flag is cleared, so a window closed by the user allows
            // the next launch without a prompt.
            _designerWindowOpen = false;
        }

        /// <summary>
        /// Takes the designer launch arguments and passes them in to the step designer module in the correct format.
        /// </summary>
        /// <param name="launchArguments">The argument to launch the designer with.</param>
        private void Launch(string[] launchArguments)
        {
            // If the designer is already showing, the user must confirm before the running session
            // is stopped and restarted with the new arguments.
            if (_designerWindowOpen == true)
            {
                if (_module.DisplayReLaunchWarning())
                {
                    // Stop must come before Start so the previous session ends before the new
                    // arguments take effect.
                    _module.Stop();
                    _module.Start(launchArguments);
                }
            }
            else
            {
                _module.Start(launchArguments);
            }

            // The flag is set even when the relaunch is declined, because the existing window
            // stays open in that case.
            _designerWindowOpen = true;
        }
    }
}

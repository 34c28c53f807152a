/*
 * Starts, restarts and shuts down a drive startup module, using DriveStartupArgumentsBuilder to
 * turn mode, package, project and step values into a flat name/value argument array. Every Launch
 * overload ends in Launch(string[]), which relies on a busy flag: it is set on each launch and
 * cleared only when the module raises DriveStartupClosed. Shutdown and Dispose unsubscribe from
 * that event, then stop and dispose the module, and they run only once.
 */
using System;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DS.DriveStartup.Core.Api;


namespace DriveStartupLauncherModule
{
    public class DriveStartupLauncher : IDriveStartupLauncher, IDisposable
    {
        private bool _disposed;
        private bool _serviceBusy;
        private IDriveStartupModule _driveStartupModule;

        public DriveStartupLauncher(IDriveStartupModule module)
        {
            _driveStartupModule = module;
            _driveStartupModule.DriveStartupClosed += OnDriveStartupClosed;
        }

        public bool IsDisposed => _disposed;

        public void Dispose()
        {
            Shutdown();
        }

        public void Launch(string[] args)
        {
            // While the module is busy, it restarts only if the user confirms the relaunch
            // warning. Otherwise the running instance keeps its old arguments.
            if (_serviceBusy)
            {
                if (_driveStartupModule.DisplayReLaunchWarning())
                {
                    _driveStartupModule.Stop();
                    _driveStartupModule.Start(args);
                }
            }
            else
            {
                _driveStartupModule.Start(args);
            }

            // This is set even when the relaunch is declined, because the earlier instance is
            // still running in that case.
            _serviceBusy = true;
        }

        public void Launch()
        {
            var args = Array.Empty<string>();

            Launch(args);
        }

        public void Launch(string mode)
        {
            DriveStartupArgumentsBuilder argBuilder = new DriveStartupArgumentsBuilder();
            argBuilder.SetMode(mode);

            var args = argBuilder.Build();

            Launch(args);
        }

        public void Launch(string mode, string packagePath, string projectPath)
        {
            // Building argument string
            DriveStartupArgumentsBuilder argBuilder = new DriveStartupArgumentsBuilder();
            // The array holds name/value pairs in call order: mode, package, project, then the
            // validation switch with its active value.
            argBuilder.SetMode(mode).SetPackageToLoad(packagePath).SetProjectToOpen(projectPath).DisableStepDefinitionValidation();

            var args = argBuilder.Build();

            Launch(args);
        }

        public void Launch(string mode, string packagePath, string projectPath, string stepToOpen)
        {
            // Building argument string
            DriveStartupArgumentsBuilder argBuilder = new DriveStartupArgumentsBuilder();
            argBuilder.SetMode(mode).SetPackageToLoad(packagePath).SetProjectToOpen(projectPath).SetStepToOpen(stepToOpen).DisableStepDefinitionValidation();

            var args = argBuilder.Build();

            Launch(args);
        }

        public void Shutdown()
        {
            // A second call, such as Dispose after Shutdown, returns here without doing anything.
            if (_disposed) return;

            if (_driveStartupModule != null)
            {
                // The handler is detached before Stop, so a closed event raised while stopping
                // does not reach it.
                _driveStartupModule.DriveStartupClosed -= OnDriveStartupClosed;
                if (_driveStartupModule.IsDisposed == false)
                {
                    _driveStartupModule.Stop();
                    _driveStartupModule.Dispose();
                }
                _driveStartupModule = null;
            }

            _disposed = true;
        }

        private void OnDriveStartupClosed(object sender, EventArgs e)
        {
            _serviceBusy = false;
        }
    }
}

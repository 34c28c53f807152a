/*
 * Runs a licensed launcher from a Prism module and keeps a license-dependent display name up to
 * date. Initialize sets that name, then launches with a command-line file when one qualifies.
 * LaunchDriveStartup launches on demand. ShutDown and Dispose release the launcher; Dispose also
 * detaches the language handler.
 */
using System;
using System.Linq;
using System.Reflection;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Services;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Mvvm;


namespace DriveStartupLauncherModule
{
    [ModuleDependencyAttribute("WindowManagerModule")]
    [ModuleDependencyAttribute("OpcServerModule")]
    [ModuleAttribute(ModuleName = "DriveStartupLauncherModule")]
    [ModuleDependencyAttribute("MenubarModule")]
    public partial class DriveStartupLauncherModule : ModuleBase, IDisposable
    {
        public override string SerializedState 
        {
	        get 
	        { 
                return string.Empty;
	        }
        }

        public override bool CanClose()
        {
            return true;
        }

        public void Dispose()
        {
            // Nulling the launcher after disposal lets ShutDown and Dispose run in either order
            // without disposing it twice.
            if (this.launcher != null)
            {
                if (!this.launcher.IsDisposed)
                {
                    this.launcher.Dispose();
                }

                this.launcher = null;
            }

            if (this.runtimeInfo != null)
            {
                // Detaching stops the runtime info from keeping this module reachable through its
                // event.
                this.runtimeInfo.LanguageChanging -= this.LanguageChanged;
            }

            this.runtimeInfo = null;

            this.argsCache = null;

            this.fileList = null;
        }

        public override void Initialize()
        {
            // SetText runs before the license check, so an unlicensed run still clears the display
            // name.
            this.SetText();

            if (this.licenseProvider.IsControlStartupLicensed == false)
            {
                return;
            }

            // Only the first file tagged Dri or Xml is used, and any others are ignored. Missing
            // Args or FilesToOpen gives null, which ends Initialize without launching.
            var fileToOpen = GlobalInfo.Args?.FilesToOpen?.FirstOrDefault(x => x.AssociatedFile == AssociatedFiles.Dri || x.AssociatedFile == AssociatedFiles.Xml);

            if (fileToOpen == null)
            {
                return;
            }

            var builder = new DriveStartupArgumentsBuilder(fileToOpen.FilePath, GlobalInfo.Args?.Args?.ToList());
            this.launcher.Launch(builder.Build());
        }

        public override void ShutDown()
        {
            if (this.launcher != null)
            {
                if (!this.launcher.IsDisposed)
                {
                    this.launcher.Dispose();
                }

                this.launcher = null;
            }
        }

        protected internal static string GetModuleNameAndVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            return ModuleNames.DriveStartupLauncherModule + version;
        }

        private void LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.SetText();
        }

        private void LaunchDriveStartup(object obj)
        {
            // Form data is published as null before the launcher starts, and Launch is called with
            // no arguments.
            this.broadcastMail.PublishFormData(this.ModuleName, null);
            this.launcher.Launch();
        }

        private void SetText()
        {
            if (this.licenseProvider.IsControlStartupLicensed == true)
            {
                this.licenseProvider.ControlStartupName = GetModuleNameAndVersion();
                return;
            }

            this.licenseProvider.ControlStartupName = string.Empty;
        }
    }
}

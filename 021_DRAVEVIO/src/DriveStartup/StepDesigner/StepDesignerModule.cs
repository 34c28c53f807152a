/*
 * Hosts the Step Designer window for a caller that supplies a Unity container. Start logs the
 * arguments, shows a splash screen, builds a private Autofac container that is also published
 * through StepDesignerCore.IoC, sets English as the language, resolves the shell form, runs the
 * app starter and shows the form. The form's Load event closes the splash screen. Its FormClosed
 * event disposes the form and the container and then raises StepDesignerClosed. Dispose closes the
 * form through Stop and releases the same resources, and a flag makes any later call do nothing.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using Autofac;
using Autofac.Core;
using Core.Lib.Interface;
using Core.Utils;
using Unity;
using System;
using System.Globalization;
using System.IO.Abstractions;
using System.Threading;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    public class StepDesignerModule : IStepDesignerModule, IDisposable
    {
        private IContainer container;

        private bool isDisposed;

        private IDSLoggerManager LogManager;

        private StepDesignerShell ShellForm;
        private IUnityContainer _unity;

        public StepDesignerModule(IUnityContainer unity)
        {
            _unity = unity;
            // The logger exists from construction, so it can log before Start and be registered
            // into the container that Start builds.
            LogManager = new DSLoggerManager(DSLoggerRoot.Root, GetType().Namespace, new FileSystem());
        }

        public event EventHandler StepDesignerClosed;

        public bool IsDisposed { get { return this.isDisposed; } }

        public IDSLoggerManager LoggerManager { get { return LogManager; } }

        public bool DisplayReLaunchWarning()
        {
            // With no open window there is no work to lose, so a relaunch is allowed without
            // asking.
            if (ShellForm == null || ShellForm.IsDisposed)
            {
                return true;
            }

            var result = MessageBox.Show(ShellForm,
                         DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(StringResourcesKeys.TheKeyStr_HWConnectToDrive_ReLaunch),
                         DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(StringResourcesKeys.TheKeyStr_App_ApplicationName),
                         MessageBoxButtons.OKCancel);

            // Returns true only when the user confirms; Cancel or closing the box returns false.
            return result == DialogResult.OK || result == DialogResult.Yes;
        }

        public void Dispose()
        {
            if (!this.isDisposed)
            {
                // If closing raises FormClosed, OnFormClosed has already released the form and
                // container, and the null checks below then make these calls do nothing.
                Stop();

                DisposeShellForm();
                DisposeContainer();
                _unity = null;
                this.isDisposed = true;
            }
        }

        public void Start(string[] args)
        {
            // args must not be null, since Length is read directly.
            if (args.Length != 0)
            {
                LogManager.LogInformation(string.Format("Step Designer started with arguments: {0}", string.Join(" ", args)));
            }
            else
            {
                LogManager.LogInformation(string.Format("Step Designer started"));
            }

            ShowSplashScreen();

            BuildInternalContainer();

            // The container must be built first, because the shell form and the app starter are
            // resolved from it.
            ShellForm = container.Resolve<StepDesignerShell>();

            container.Resolve<IAppStarter>().Start();

            // Removing before adding keeps each handler attached once, even if the same form
            // instance is handed back.
            ShellForm.Load -= new EventHandler(FormLoad);
            ShellForm.Load += new EventHandler(FormLoad);
            ShellForm.FormClosed -= new FormClosedEventHandler(OnFormClosed);
            ShellForm.FormClosed += new FormClosedEventHandler(OnFormClosed);

            ShellForm.Show();
        }

        public void Stop()
        {
            if (ShellForm == null)
            {
                return;
            }
            if (!ShellForm.IsDisposed)
            {
                ShellForm.Close();
            }
        }

        private void DisposeContainer()
        {
            if (this.container != null)
            {
                this.container.Dispose();
                this.container = null;
            }
        }

        private void DisposeShellForm()
        {
            if (this.ShellForm != null)
            {
                this.ShellForm.FormClosed -= new FormClosedEventHandler(OnFormClosed);
                this.ShellForm.Load -= new EventHandler(FormLoad);
                this.ShellForm.Dispose();
                this.ShellForm = null;
            }
        }

        private void BuildInternalContainer()
        {
            var builder = new ContainerBuilder();
            // ExternallyOwned means disposing the Autofac container leaves these instances alone,
            // so their owners keep control of their lifetime.
            builder.RegisterInstance(this._unity).ExternallyOwned();
            builder.RegisterInstance<IDSLoggerManager>(LogManager).ExternallyOwned();
            builder.RegisterInstance<IMonitorModuleInstance>(InstanceContainer.MonitorModuleInstance).ExternallyOwned();

            //StepDesignerDialogService
            builder.RegisterModule(new StepDesignerServicesModule(LogManager));

            container = builder.Build();
            // Code that reads this static field resolves from the same container that Start uses.
            StepDesignerCore.IoC.Container = container;

            // This runs after Build because the language service is resolved from the finished
            // container.
            InitializeApplicationLanguage();
        }

        private void InitializeApplicationLanguage()
        {
            try
            {
                // The UI culture is fixed to en-US before the default language is registered.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");

                var appLanguageService = container.Resolve<IApplicationLanguageService>();
                if (appLanguageService != null)
                {
                    var newDefaultLanguage = new ApplicationLanguage(CultureInfo.GetCultureInfo("en-US"), "English", "English", true);
                    appLanguageService.SetDefaultApplicationLanguage(new ApplicationLanguageSourceItem(newDefaultLanguage));

                    var currentLanguage = appLanguageService.GetDefaultApplicationLanguage();

                    // If the returned language has no culture, Translator keeps its previous
                    // culture.
                    if (currentLanguage != null && currentLanguage.CultureInfo != null)
                    {
                        Translator.CurrentCultureInfo = currentLanguage.CultureInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so startup continues with whatever culture was
                // already set.
                LogManager.LogError(ex);
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // The form and container are released before subscribers are notified, so a handler
            // that calls DisplayReLaunchWarning gets true without a prompt.
            DisposeShellForm();
            DisposeContainer();

            if (StepDesignerClosed != null)
            {
                StepDesignerClosed(sender, new EventArgs());
            }
        }

        private void FormLoad(object sender, EventArgs e)
        {
            // The splash screen stays up through container building and app start, and closes only
            // once the shell form loads.
            if (SplashScreen.IsVisible)
            {
                SplashScreen.CloseForm();
            }

            ShellForm.Activate();
        }

        /// <summary>
        /// Show the splach screen of the Step Designer
        /// </summary>
        private void ShowSplashScreen()
        {
            SplashScreen.VisualProperties VisualProperties = new SplashScreen.VisualProperties();

            // Empty for SD
            VisualProperties.SubTitle = string.Empty;
            // The splash screen shows the Step Designer image with a blank subtitle.
            VisualProperties.BackGroundImage = ResourcesLib.Properties.Resources.StepDesignerSplashScreen;
            SplashScreen.ShowSplashScreen(VisualProperties);
        }
    }
}

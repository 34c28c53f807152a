using System;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Emailing;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Apps.EntryLevel
{
    public class App : Application
    {
        private Bootstrapper m_Bootstrapper;
        private bool _contentLoaded;

        protected override void OnStartup(StartupEventArgs e)
        {
            if (e != null && e.Args != null && e.Args.Length > 0)
            {
                GlobalInfo.Args = new DriveComposerArguments(e.Args, new FileSystem());
            }
            else
            {
                GlobalInfo.Args = new DriveComposerArguments(new FileSystem());
            }

            base.OnStartup(e);

            try
            {
                m_Bootstrapper = new Bootstrapper();
                m_Bootstrapper.Run();
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Error("Exception Occured in OnStartup (Expected Exceptions List is required)" + ex.Message);
                }
                catch (Exception)
                {
                }

                Shutdown();
                return;
            }

            try
            {
                if (!InstanceContainer.IsClosing)
                {
                    Helpers.MainWindow.Visibility = Visibility.Visible;
                    InitialiseUsageAnalytics();
                    InstanceContainer.MonitorModuleInstance.InitialiseMonitor();
                }
                else
                {
                    var monitorModule = InstanceContainer.MonitorModuleInstance;
                    if (monitorModule != null)
                        monitorModule.ShutDown();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Exception Occured in OnStartup (Expected Exceptions List is required)" + ex.Message);
            }
        }

        private void InitialiseUsageAnalytics()
        {
            {
                var withBlock = m_Bootstrapper.Container;
                if (withBlock.IsRegistered<IUsageAnalyticsCollector>())
                {
                    IUsageAnalyticsCollector collector = withBlock.Resolve<IUsageAnalyticsCollector>();
                    collector.GetUserConsentForAppInsight();
                    collector.PublishApplicationInfo();
                }
                else
                {
                    Logger.Instance.Error("Usage analytics collector is not registered.");
                }
            }
        }

        /// <summary>
        /// Global method for handling unhandled exception. This method will he invoked if
        /// any exception is not caught and handled
        /// </summary>
        protected void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            StringBuilder errorDetails = default;

            if (e == null)
                return;

            errorDetails = new StringBuilder();

            try
            {
                errorDetails.AppendLine("Application has Terminated with an Unknown Error.");
                errorDetails.AppendLine("Below is the detailed error information:");
                errorDetails.Append(e.Exception.ToString());
                Logger.Instance.Error(errorDetails.ToString());

                var entryAssembly = Assembly.GetAssembly(this.GetType());
                var assemblyName = AssemblyName.GetAssemblyName(entryAssembly.Location);
                var applicationName = "Solvimex " + assemblyName.Version;

                var collector = m_Bootstrapper.Container.Resolve<IUsageAnalyticsCollector>();
                if (collector != null)
                    collector.PublishException(e.Exception);

                var fileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Toshibalog.txt";
                var time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss tt");

                var fs = new StreamWriter(fileName);
                fs.WriteLine(applicationName);
                fs.WriteLine(time);
                fs.WriteLine("Error Details: " + e.Exception);
                fs.Close();

                var dialog = new GeneralErrorDialog(true);
                dialog.ParentWindow = Helpers.MainWindow;

                if (dialog.CreateCustomWindow(null, true, true))
                {
                    SendErrorReport(applicationName, errorDetails.ToString());
                }
            }
            catch (Exception)
            {
                //something went wrong logging that exception too, need to halt app
                //this is to prevent app looping causes extreme slowdown
            }
            finally
            {
                e.Handled = true;
                try
                {
                    if (InstanceContainer.MonitorModuleInstance is object)
                    {
                        InstanceContainer.MonitorModuleInstance.ShutDown();
                    }
                }
                catch
                {
                }

                Shutdown();
            }
        }

        /// <summary>
        /// This is to send email on generic error.
        /// </summary>
        private static void SendErrorReport(string subject, string bodyText)
        {
            string exceptionFileDir = default;
            try
            {
                var emailDefinition = new EmailDefinition("error-report@mail.example", "Error", subject, null, null, null);

                exceptionFileDir = AttachException(bodyText, "Is the File Exist?");
                emailDefinition.Attachments.Add(exceptionFileDir);

                EmailSender emailSender = new EmailSender(new FileSystem());
                emailSender.Send(emailDefinition);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Exception occured in SenderErrorReport method: ", typeof(App), ex.ToString());
            }
        }

        /// <summary>
        ///     Create quick exception file
        /// </summary>
        private static string AttachException(string exception, string message)
        {
            var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "exception.log");
            FileStream stream = default;

            stream = new FileStream(fileName, FileMode.Create);
            try
            {
                var blob = Encoding.UTF8.GetBytes(exception);
                stream.Write(blob, 0, blob.Length);
            }
            finally
            {
                if (stream is object)
                    stream.Dispose();
            }

            return fileName;
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }

            this._contentLoaded = true;
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.AppDispatcherUnhandledException);
            Uri resourceLocater = new Uri("/Drive-composer;component/app.xaml", UriKind.Relative);
            LoadComponent(this, resourceLocater);
        }

        [System.STAThread()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            SplashScreen splashScreen = new SplashScreen("ScreenRecorder_Logo.png");
            splashScreen.Show(true);
            Apps.EntryLevel.App app = new Apps.EntryLevel.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

/*
 * Runs the application's close sequence when the main window starts closing. It publishes two
 * closing events through the event aggregator, then runs the container's shutdown tasks, and it
 * stops at the first step that asks to cancel, which leaves the form open. Only when no step
 * cancels does it resolve and execute every registered cleanup task. The three-argument
 * constructor must supply the container and the aggregator before any close happens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.AppCleanup;
using DRAVEVIO.WizardEngine.Api.Events;
using Autofac;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    public class ShellBase : ScalableForm, IShell
    {
        protected readonly IDSLoggerManager m_loggerManager;

        protected IComponentContext Context;

        protected IEventAggregator EventAggregator;

        public ShellBase()
        {
            InitializeComponent();
            // Both constructors wire up the close sequence here, because the one the container
            // builds chains to this one.
            FormClosing += ShellFormClosing;
        }

        /// <summary>The shell as the designer's container builds it: events, the container and the log.</summary>
        public ShellBase(IEventAggregator eventAggregator, IComponentContext context, IDSLoggerManager loggerManager) : this()
        {
            EventAggregator = eventAggregator;
            Context = context;
            m_loggerManager = loggerManager;
        }

        public ScalableForm MainForm => this;

        public string Status
        {
            get => string.Empty;

            set { }
        }

        public void BeginInvokeOnGui(Action<System.Windows.Forms.Control> action)
        {
            FormsExtensions.BeginInvokeOnGui<System.Windows.Forms.Control>(this, action);
        }

        public void InvokeOnGui(Action<System.Windows.Forms.Control> action)
        {
            FormsExtensions.InvokeOnGui<System.Windows.Forms.Control>(this, action);
        }

        protected virtual void ShellFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            m_loggerManager.LogInformation("ClosingShell. set Executable application shut down trigger.");

            // Each publish uses a new argument, and that argument's Cancel replaces e.Cancel. A
            // subscriber that cancels here keeps the window open and skips the later steps.
            PublishEvent<BeforeApplicationClosingEvent>(e);
            if (e.Cancel)
            {
                return;
            }

            PublishEvent<ApplicationClosingEvent>(e);
            if (e.Cancel)
            {
                return;
            }

            RunShutdownTasks(e);
            if (!e.Cancel)
            {
                // Cleanup runs only after both events and all shutdown tasks finish without
                // cancelling.
                Context.Resolve<IEnumerable<ICleanupTask>>()
                    .ForEach(task => task.Execute());

                m_loggerManager.LogInformation("ClosingShell. reset Executable application shut down trigger.");
            }
        }

        private void RunShutdownTasks(System.Windows.Forms.FormClosingEventArgs c)
        {
            var arg = new ApplicationClosingEventArgument();

            // Any stops at the first task that leaves Cancel set. With three tasks where the
            // second one cancels, the third never runs. All the tasks share one argument, so each
            // task sees Cancel as the earlier tasks left it.
            Context.Resolve<IEnumerable<IAppShutdownTask>>()
                .Any(task =>
                {
                    task.Execute(arg);
                    return arg.Cancel;
                });
            c.Cancel = arg.Cancel;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ShellBase));
            SuspendLayout();
            ClientSize = new System.Drawing.Size(284, 262);
            Name = "ShellBase";
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            ResumeLayout(false);
        }

        private void PublishEvent<TApplicationClosingEvent>(CancelEventArgs c) where TApplicationClosingEvent : PubSubEvent<ApplicationClosingEventArgument>, new()
        {
            var arg = new ApplicationClosingEventArgument();

            EventAggregator.GetEvent<TApplicationClosingEvent>().Publish(arg);
            c.Cancel = arg.Cancel;
        }
    }
}

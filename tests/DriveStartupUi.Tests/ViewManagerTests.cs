/*
 * Registers one view with the view manager, with a show condition, and checks that calls to
 * OnChange create or remove it as the condition changes. Between those calls, HideView and
 * ShowView toggle only its visibility. The manager is built over a real form and docking manager,
 * plus stub services. The Context stub creates each requested type with Activator, so the view is
 * built on demand. The created event and the lookup by view name are checked against the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// Runs against a real Form and DockingManager, so the test needs a WinForms-capable
    /// environment.
    /// </summary>
    public class ViewManagerTests
    {
        [Fact]
        public void ViewFollowsItsConditionAndCanBeHiddenAndShown()
        {
            using (var form = new Form())
            using (var manager = new ViewManager(new Host(form), new Context(), new Languages(), CommandTests.Logger(), new EventAggregator()))
            {
                // The ShowIf lambda captures projectOpen, so changing this local changes the
                // condition OnChange sees.
                bool projectOpen = false;
                var created = new List<Control>();
                ((IViewManager)manager).AddView<ProjectView>()
                    .SetSize(new System.Drawing.Size(200, 100)).SetDocking(ViewArea.Right).SetAutoHide(false).SetImage(null)
                    .ShowIf(() => projectOpen).AddEvents(new Events { OnCreated = created.Add }).Configure();
                // Configure only registers the view: while the condition is false, nothing is
                // created.
                Assert.Empty(manager.Views);

                projectOpen = true;
                // OnChange re-evaluates the condition; now true, it creates the view through the
                // context.
                manager.OnChange();
                var view = Assert.IsType<ProjectView>(manager.Views.Single());
                // The OnCreated handler receives the same instance that the manager holds.
                Assert.Same(view, created.Single());
                Assert.Same(view, manager.GetControlByViewName("Project"));

                // Hiding by name and showing by type act on the same control, toggling Visible
                // without removing it from Views.
                manager.HideView("Project");
                Assert.False(view.Visible);
                manager.ShowView<ProjectView>();
                Assert.True(view.Visible);

                projectOpen = false;
                // With the condition false again, the view is removed and the name lookup returns
                // null.
                manager.OnChange();
                Assert.Empty(manager.Views);
                Assert.Null(manager.GetControlByViewName("Project"));
            }
        }

        /// <summary>
        /// Context builds it with Activator.CreateInstance(Type), which needs a public
        /// parameterless constructor.
        /// </summary>
        public class ProjectView : UserControl
        {
            public ProjectView() => Text = "Project";
        }

        private class Host : IDockingManagerHost
        {
            /// <summary>
            /// The docking manager is attached to the test's form.
            /// </summary>
            public Host(Form form) => DockingManager = new DockingManager(form, VisualStyle.IDE2005);
            public DockingManager DockingManager { get; }
            /// <summary>
            /// Closed accepts and drops handlers, so it is never raised.
            /// </summary>
            public event EventHandler Closed { add { } remove { } }
        }

        /// <summary>
        /// Every service counts as registered, and each resolve creates a new instance of the
        /// requested type.
        /// </summary>
        private class Context : IWizardContext
        {
            public T InjectProperties<T>(T instance) => instance;
            public bool IsRegistered<TService>() => true;
            public TService Resolve<TService>() => (TService)ResolveByType(typeof(TService));
            public object ResolveByType(Type type) => Activator.CreateInstance(type);
            public bool TryResolve<TService>(out TService instance) { instance = Resolve<TService>(); return true; }
        }

        /// <summary>
        /// A language service that does nothing and returns null or its argument, so no language
        /// data is needed.
        /// </summary>
        private class Languages : IApplicationLanguageService
        {
            public void RegisterActionToPerformAfterLanguageChanged(Action action) { }
            public IApplicationLanguageSourceItem GetDefaultApplicationLanguage() => null;
            public IEnumerable<IApplicationLanguageSource> ListApplicationLanguageSources() => null;
            public IEnumerable<IApplicationLanguageSourceItem> ListAvailableApplicationLanguages() => null;
            public void LoadApplicationLanguageSetting() { }
            public void SaveApplicationLanguageSetting() { }
            public IApplicationLanguageSourceItem SetDefaultApplicationLanguage(IApplicationLanguageSourceItem item) => item;
            public IApplicationLanguageSourceItem SetDefaultApplicationLanguage(DRAVEVIO.DriveStartup.Services.Api.Configuration.ApplicationLanguageSettingsItemDTO item) => null;
        }
    }
}

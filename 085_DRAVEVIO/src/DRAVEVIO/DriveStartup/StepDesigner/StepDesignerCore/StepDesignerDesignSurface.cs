/*
 * Hosts the Step Designer as a Windows Forms design surface. The constructor starts loading with
 * the given loader, then uses the loaded designer host to build the clipboard handler and the menu
 * command service, registers the toolbox service, and sizes the view and the root control. Plain
 * UserControl instances come from the base surface and every other type from the designer engine.
 * Each time a designer is created, toolbox extender providers are removed from the host.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    /// <summary>
    /// Design surface of the Step Designer.
    /// </summary>
    public class StepDesignerDesignSurface : DesignSurface, IClipboardProvider
    {
        private readonly IDSLoggerManager m_loggerManager;
        private readonly StepDesignerClipboard.StepClipboardHandler m_clipboardHandler;
        private readonly DesignerEngine m_designerEngine;
        /// <summary>
        /// Set on the first Dispose call so the toolbox service is removed from the host only once,
        /// though base.Dispose still runs on every call.
        /// </summary>
        private bool m_disposed;
        private readonly BasicDesignerLoader m_loader;

        /// <summary>
        /// Creates a new instance of Step Designer design surface
        /// </summary>
        /// <param name="loader"></param>
        /// <param name="toolboxService"></param>
        /// <param name="designerEngine"></param>
        /// <param name="serviceProvider"></param>
        /// <param name="clipboardStore"></param>
        /// <param name="uiService"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StepDesignerDesignSurface(BasicHostLoader loader, IToolboxService toolboxService,
            DesignerEngine designerEngine, IServiceProvider serviceProvider,
            ClipboardStore<IWizardComponent> clipboardStore, IUIService uiService, IDSLoggerManager loggerManager)
            : base(serviceProvider)
        {
            m_loggerManager = loggerManager;
            m_loader = loader;
            m_designerEngine = designerEngine;
            // Loading must start before the steps below, because the clipboard handler, the added
            // services and ConfigureRootControl all read the host and its root component.
            BeginLoad(loader);

            m_clipboardHandler = new StepDesignerClipboard.StepClipboardHandler(DesignerHost, designerEngine, SelectionService, loader, clipboardStore, m_loggerManager);
            DesignerHost.AddService(typeof(IToolboxService), toolboxService);
            // The menu service receives this surface and the same clipboard handler instance that
            // GetClipboard returns.
            DesignerMenus.DesignerMenuService commandInstaller = new DesignerMenus.DesignerMenuService(this, m_clipboardHandler, DesignerHost, m_designerEngine, uiService, loggerManager);
            DesignerHost.AddService(typeof(IMenuCommandService), commandInstaller);
            View.Dock = DockStyle.Fill;
            View.AutoSize = true;

            ConfigureRootControl();
        }

        /// <summary>
        /// Provides Design host to the course of step structure.
        /// Host contains the reference to root component of designed step structure.
        /// </summary>
        public IDesignerHost DesignerHost
        {
            // Looked up from the surface's services on every access rather than cached.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GetService<IDesignerHost>(); }
        }

        public BasicDesignerLoader Loader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_loader; }
        }

        /// <summary>
        /// Provides Selection Service to the course step component(s)
        /// </summary>
        public ISelectionService SelectionService
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GetService<ISelectionService>(); }
        }

        /// <summary>
        /// Null if the base view is not a Control, because of the as cast.
        /// </summary>
        public Control View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (base.View as Control); }
        }

        /// <summary>
        /// False when nothing is selected, since a null primary selection fails the type test.
        /// </summary>
        protected bool IsAnyComponentSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectionService.PrimarySelection is IComponent; }
        }

        /// <summary>
        /// Compares by reference with the host's root component.
        /// </summary>
        protected bool IsRootComoponentSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DesignerHost.RootComponent == SelectionService.PrimarySelection; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IClipboardHandler GetClipboard()
        {
            return m_clipboardHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDesigner CreateDesigner(IComponent component, bool rootDesigner)
        {
            // Runs the extender cleanup after each designer is created, not once, so the provider
            // list is rescanned for every component added to the surface.
            IDesigner designer = base.CreateDesigner(component, rootDesigner);
            InstallComponentDesigners();
            return designer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object CreateInstance(Type type)
        {
            // Only the exact UserControl type goes through the base surface; subclasses and every
            // other type get null here and are built by the designer engine.
            Control c = CreateUserControlInstance(type);
            if (c == null)
            {
                c = (Control)m_designerEngine.CreateControlInstanceFromType(type);
            }
            return WriteInstanceInfo(c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // The toolbox service that the constructor added is removed only when
                    // disposing is true.
                    DesignerHost.RemoveService(typeof(IToolboxService));
                }
                m_disposed = true;
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control CreateUserControlInstance(Type type)
        {
            if (type == typeof(UserControl))
            {
                return (Control)base.CreateInstance(type);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureRootControl()
        {
            // The root component must be a UserControl; it is made to fill the view, grow with its
            // content, scroll when larger, and use the system control background.
            UserControl rootControl = DesignerHost.RootComponent as UserControl;
            rootControl.AutoSize = true;
            rootControl.Dock = DockStyle.Fill;
            rootControl.AutoScroll = true;
            rootControl.BackColor = SystemColors.Control;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control WriteInstanceInfo(Control c)
        {
            // Logs the created instance's ToString text, or just the label when the instance is
            // null.
            m_loggerManager.DebugLog("Location: " + (c == null ? null : c.ToString()));
            return c;
        }

        /// <summary>
        /// Removes unwanted component extenders from the design surface
        /// </summary>
        /// <remarks>
        /// The component extenders are components that can extend the
        /// properties panel with dynamically generated components that are
        /// specific to the place in the designer in which one has clicked.
        ///</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallComponentDesigners()
        {
            IExtenderListService extenderList = DesignerHost.GetService(typeof(IExtenderListService)) as IExtenderListService;
            IExtenderProviderService extenderService = DesignerHost.GetService(typeof(IExtenderProviderService)) as IExtenderProviderService;
            // Without either service there is nothing to filter, so the method returns and leaves
            // all providers in place.
            if (extenderList == null || extenderService == null)
            {
                return; // something is seriously wrong.
            }

            foreach (var extenderProvider in extenderList.GetExtenderProviders())
            {
                string containingType = extenderProvider.GetType().Name;
                // Matches the simple type name only, so a provider class with this name in any
                // namespace is removed; all other providers stay.
                if (containingType == "ToolboxComponent")
                {
                    extenderService.RemoveExtenderProvider(extenderProvider);
                }
            }
        }
    }
}

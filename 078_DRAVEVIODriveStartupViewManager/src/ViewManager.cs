using Crownwood.DotNetMagic.Docking;

using Microsoft.Practices.Prism.PubSubEvents;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Events;

namespace DRAVEVIO.DriveStartup.ViewManager
{
    /// <summary>
    /// IViewManager imstance for accessing the DotNetMagic DockingManager and managing Views
    /// </summary>
    public class ViewManager : IViewManager, IDisposable
    {
        /// <summary>
        /// Element in the view manager
        /// </summary>
        protected class ViewElement
        {
            /// <summary>
            /// The factory creating the views
            /// </summary>
            public IViewFactory Factory { get; private set; }

            /// <summary>
            /// The settings for the view 
            /// </summary>
            public ViewSettings Settings { get; private set; }

            /// <summary>
            /// The view manager the element is using
            /// </summary>
            public ViewManager ViewManager { get; private set; }

            /// <summary>
            /// The current views
            /// </summary>
            public List<Control> Views { get; private set; }

            /// <summary>
            /// Returns if the view is currently shown
            /// </summary>
            protected bool IsVisible { get { return Views.Count > 0; } }

            /// <summary>
            /// Returns if the view should currently be shown
            /// </summary>
            protected bool ShouldBeVisible { get { return Settings.IsVisible(); } }

            /// <summary>
            /// Creates an element in the view manager for the view with the specified settings
            /// </summary>
            /// <param name="settings">The settings for the view</param>
            /// <param name="factory">The factory creating the views</param>
            /// <param name="manager">The view manager the element is using</param>
            public ViewElement(ViewSettings settings, IViewFactory factory, ViewManager manager)
            {
                Settings = settings;

                Factory = factory;

                ViewManager = manager;

                Views = new List<Control>();
            }

            /// <summary>
            /// Closes the views for the element
            /// </summary>
            public void Close()
            {
                if (IsVisible)
                {
                    CloseViews();
                }
            }

            /// <summary>
            /// Closes the current views, recreates them if they should be visible and raises the change event
            /// </summary>
            internal void ForceInitializationIfNeeded()
            {
                // Unlike OnChange, this always discards the current views and builds new ones, so
                // the factory can return different controls after a refresh.
                if (IsVisible)
                {
                    CloseViews();
                }

                if (ShouldBeVisible)
                {
                    CreateViews();
                }

                // After a forced rebuild the change event reaches the newly created views.
                Show();
            }

            /// <summary>
            /// Updates the wether or not the view content should be visible according to the settings
            /// </summary>
            internal void OnChange()
            {
                // A view is created only on a change from hidden to visible and closed only on a
                // change from visible to hidden. Unchanged elements keep their existing controls.
                if (IsVisible != ShouldBeVisible)
                {
                    if (!IsVisible)
                    {
                        CreateViews();
                    }
                    else
                    {
                        CloseViews();
                    }
                }

                // The change event is raised for every current view, even when visibility did not
                // change.
                Show();
            }

            /// <summary>
            /// Raises the OnHide Event
            /// </summary>
            /// <param name="c"></param>
            internal void OnHide(Control c)
            {
                Settings.Events.OnHide(c);
            }

            /// <summary>
            /// Raises the OnOpening Event
            /// </summary>
            /// <param name="c"></param>
            internal void OnOpening(Control c)
            {
                Settings.Events.OnOpening(c);
            }

            /// <summary>
            /// Raises the OnShow Event
            /// </summary>
            /// <param name="c"></param>
            internal void OnShow(Control c)
            {
                Settings.Events.OnShow(c);
            }

            private void CloseViews()
            {
                // The array has one slot per view and each slot is filled by index, so the reverse
                // loop leaves no null task for WaitAll.
                Task[] tasks = new Task[Views.Count];

                for (int i = Views.Count - 1; i >= 0; i--)
                {
                    var v = Views[i];
                    var task = ViewManager.CloseView(Settings, v);
                    tasks[i] = task;
                }
                // Blocks the calling thread until every OnClose handler started on the thread pool
                // has finished. Only then is the view list cleared.
                Task.WaitAll(tasks);

                Views.Clear();
            }

            private void CreateViews()
            {
                foreach (Control view in Factory.Create())
                {
                    // The view is docked before it is recorded, and OnCreated is raised only after
                    // both steps.
                    ViewManager.CreateView(view, Settings);
                    Views.Add(view);
                    Settings.Events.OnCreated(view);
                }
            }

            /// <summary>
            /// Raises the OnChange Event for all views
            /// </summary>
            private void Show()
            {
                foreach (Control view in Views)
                {
                    Settings.Events.OnChange(view);
                }
            }
        }

        private readonly IWizardContext context;
        private readonly IApplicationLanguageService langService;
        private readonly IDSLoggerManager loggerManager;
        private readonly MenuManager menuManager;
        private readonly List<ViewElement> views = new List<ViewElement>();
        private readonly List<ViewElement> viewsAffectedByConnectionRefreshFactory = new List<ViewElement>();
        private DockingManager dockingManager;
        private ImageList imageList;
        private SynchronizationContext synchronizationContext;
        private Zone leftZone;
        private Zone topZone;
        private Zone bottomZone;
        private Zone rightZone;
        private IEventAggregator eventAggregator;
        private volatile bool eventSuspension;

        /// <summary>
        /// Constructor injecting context
        /// </summary>
        /// <param name="dockingManagerHost">The host of the docking manager</param>
        /// <param name="context">Injected context</param>
        /// <param name="langService">The LanguageService</param>
        /// <param name="loggerManager">The logger</param>
        /// <param name="eventAggregator">The event aggregator</param>
        public ViewManager(IDockingManagerHost dockingManagerHost, IWizardContext context, IApplicationLanguageService langService, IDSLoggerManager loggerManager, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;

            this.loggerManager = loggerManager;

            this.langService = langService;

            // Captured once, so the manager must be constructed on the UI thread. CloseAllViews
            // and ResumeEvents marshal their work through this context.
            synchronizationContext = SynchronizationContext.Current;

            this.context = context;

            dockingManager = dockingManagerHost?.DockingManager;

            menuManager = new MenuManager(dockingManager, loggerManager);

            FixContextMenu(dockingManager);

            PreventHidingUntitledContent(dockingManager);

            imageList = new ImageList();

            // Throttle raises only the last opening within a 150 ms burst. Rx raises it on a
            // scheduler thread, and ObserveOn delivers it back on the UI thread.
            Observable.FromEventPattern<DockingManager.ContentHandler, EventArgs>(
                    handler => dockingManager.ContentAutoHideOpening += handler,
                    handler => dockingManager.ContentAutoHideOpening -= handler)
                .Throttle(TimeSpan.FromMilliseconds(150))
                .ObserveOn(synchronizationContext)
                .Subscribe(OnContentAutoHideOpening);

            // Titles and menu texts follow every language change.
            langService.RegisterActionToPerformAfterLanguageChanged(RefreshTexts);

            BeginSendingEvents();
        }

        /// <summary>
        /// Enumerates all Views
        /// </summary>
        public IEnumerable<Control> Views { get { return views.SelectMany(ve => ve.Views); } }

        #region IDisposable

        /// <summary>
        /// is disposed
        /// </summary>
        protected bool IsDisposed { get; private set; }

        #endregion

        /// <summary>
        /// Adds a view of type T to the view manager
        /// </summary>
        /// <typeparam name="T">The type T of view to create</typeparam>
        /// <returns>Returns the view settings</returns>
        public ITypeConfigured AddView<T>() where T : Control
        {
            return AddWizardView<T>();
        }

        /// <summary>
        /// Adds a view from a factory of type T to the view manager
        /// </summary>
        /// <typeparam name="T">the factory type T of the view</typeparam>
        /// <returns>Returns the view settings</returns>
        public ITypeConfigured AddViewFactory<T>() where T : IViewFactory
        {
            loggerManager.DebugLog("Add ViewFactory: " + typeof(T).FullName);
            var factory = context.Resolve<T>();
            var settings = new ViewSettings(this);
            var ve = new ViewElement(settings, factory, this);
            views.Add(ve);
            // Only factories marked this way are rebuilt when all drives finish refreshing.
            if (factory is IViewAffectedByConnectionRefreshFactory)
            {
                viewsAffectedByConnectionRefreshFactory.Add(ve);
            }
            return settings;
        }

        /// <summary>
        /// Adds a DSForm type T to the view manager
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>Returns the view settings</returns>
        public ITypeConfigured AddViewForm<T>() where T : ScalableForm
        {
            return AddWizardView<T>();
        }

        /// <summary>
        /// Closes all views
        /// </summary>
        public void CloseAllViews()
        {
            loggerManager.DebugLog($"{nameof(ViewManager)} - {nameof(CloseAllViews)} started");
            foreach (var e in views)
            {
                // Send runs each close synchronously on the UI thread, so CloseAllViews returns
                // only after every element has closed.
                synchronizationContext.Send(_ => e.Close(), null);
            }
            loggerManager.DebugLog($"{nameof(ViewManager)} - {nameof(CloseAllViews)} ended");
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the control by View Name
        /// </summary>
        /// <param name="viewName">Name of the view</param>
        /// <returns></returns>
        public Control GetControlByViewName(string viewName)
        {
            // Contents is indexed by the name given in CreateView, which is the view text at
            // creation time. A renamed view is not found under its new text.
            var content = (Content)dockingManager.Contents[viewName];
            return content == null ? null : content.Tag as Control;
        }

        /// <summary>
        /// Hides the view
        /// </summary>
        /// <param name="viewName">The internal name of the view</param>
        public void HideView(string viewName)
        {
            try
            {
                var content = (Content)dockingManager.Contents[viewName];
                if (content == null)
                {
                    return;
                }

                dockingManager.HideContent(content);
            }
            catch (Exception ex)
            {
                loggerManager.DebugLog(ex);
            }
        }

        /// <summary>
        /// Reevaluates visibility for all views
        /// </summary>
        public void OnChange()
        {
            PerformOnAllViewElements(views, ve => ve.OnChange());
        }

        /// <summary>
        /// called on refresh changed. Updates visibility
        /// of all views depending on the refresh of all drives
        /// </summary>
        /// <param name="args"></param>
        public void OnRefreshAllDrivesFinished(EventArgs args)
        {
            PerformOnAllViewElements(viewsAffectedByConnectionRefreshFactory, ve => ve.ForceInitializationIfNeeded());
        }

        /// <summary>
        /// Refreshes the text on all views with it's related translation
        /// </summary>
        public void RefreshTexts()
        {
            if (views == null) return;

            try
            {
                // Pending messages are processed first, so queued work does not run inside the
                // suspended layout.
                Application.DoEvents();

                dockingManager.Container.SuspendLayout();  // prevent flicker

                foreach (var ve in views)
                {
                    // Views without a parent menu item get neither a menu text update nor a new
                    // title.
                    if (ve != null && ve.Views != null && ve.Settings != null && ve.Settings.ParentMenuItem != null)
                    {
                        foreach (var view in ve.Views)
                        {
                            menuManager.UpdateMenuItemText(view, ve.Settings.ParentMenuItem);
                            // The content is matched by the tag set in CreateView, not by name,
                            // because its name holds the old text.
                            var content = dockingManager.Contents.Cast<Content>().FirstOrDefault(i => i.Tag == view);
                            if (content != null)
                            {
                                content.Title = view.Text;
                                content.FullTitle = view.Text;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Passing true forces the layout to be redone with the new titles.
                dockingManager.Container.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Resumes events
        /// </summary>
        public void ResumeEvents()
        {
            loggerManager.DebugLog($"{nameof(ResumeEvents)}");
            // Post queues the work, so ResumeEvents returns before the flag is cleared. Clearing
            // it and re-running OnChange on the UI thread catches up on changes skipped while
            // suspended.
            synchronizationContext.Post(_ =>
            {
                eventSuspension = false;
                OnChange();
            }, null);
        }

        /// <summary>
        /// shows a view of the specific type T
        /// </summary>
        /// <typeparam name="T">the type T of view to show</typeparam>
        public void ShowView<T>()
        {
            // SingleOrDefault throws when more than one element holds a view of type T.
            var ve = views.SingleOrDefault(v => v.Views.OfType<T>().Any());
            if (ve == null)
            {
                return;
            }

            var c = ve.Views.FirstOrDefault(x => x is T);
            if (c == null)
            {
                return;
            }

            // The content is looked up by the view's text, because CreateView registers it under
            // view.Text.
            ShowView(c.Text);
        }

        /// <summary>
        /// Shows a view of with the specific internal name
        /// </summary>
        /// <param name="viewName">The internal name of the view to show</param>
        public void ShowView(string viewName)
        {
            var content = (Content)dockingManager.Contents[viewName];

            if (content == null)
            {
                return;
            }

            // A hidden content is first added floating, then shown, then toggled into auto hide.
            // This brings it back in its auto hide form rather than docked.
            if (!content.Visible)
            {
                dockingManager.AddContentWithState(content, State.Floating);

                dockingManager.ShowContent(content);

                dockingManager.ToggleContentAutoHide(content);
            }

            // Runs for already visible contents as well, so a repeated request only raises the
            // view.
            content.BringToFront();
        }

        /// <summary>
        /// Suspends all events
        /// </summary>
        /// <returns>Returns the EventsSuspendedToken</returns>
        public EventsSuspendedToken SuspendEvents()
        {
            loggerManager.DebugLog($"{nameof(SuspendEvents)}");
            // The flag is volatile because it is set here on the caller's thread but read on the
            // UI thread.
            eventSuspension = true;
            return new EventsSuspendedToken(this);
        }

        /// <summary>
        /// Disposes the resources of the view manager
        /// </summary>
        /// <param name="disposing">true if called from Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // There is no finalizer, so only calls from Dispose do anything. A second Dispose is
            // ignored.
            if (IsDisposed || !disposing)
            {
                return;
            }

            // Handlers are removed first, so the teardown below raises no show or hide callbacks
            // into this manager.
            EndListeningToInformation();

            if (imageList != null)
            {
                imageList.Dispose();
                imageList = null;
            }

            DisposeZone(bottomZone);
            bottomZone = null;

            DisposeZone(leftZone);
            leftZone = null;

            DisposeZone(rightZone);
            rightZone = null;

            DisposeZone(topZone);
            topZone = null;

            views.Clear();
            viewsAffectedByConnectionRefreshFactory.Clear();

            // Cleared after the unsubscriptions above, which still need both references.
            dockingManager = null;
            eventAggregator = null;

            IsDisposed = true;
        }

        /// <summary>
        /// Creates the view accoring to settings
        /// </summary>
        /// <param name="view"></param>
        /// <param name="settings"></param>
        protected void CreateView(Control view, ViewSettings settings)
        {
            loggerManager.DebugLog("content.Show() with type == " + view.Text);

            var content = dockingManager.Contents.Add(view, view.Text);

            // The tag links the content back to its view. RefreshTexts, CloseView and
            // GetControlByViewName find contents through it.
            content.Tag = view;

            ApplyImage(content, settings);

            OverwriteAutohideSize(content, settings.Height);

            OverwriteAutohideWidth(content, settings.Width);

            if (settings.DockState == ViewArea.Floating)
            {
                // Floating views stay floating and cannot be docked back.
                content.CanRedock = false;
            }

            Window window;
            if (settings.DockState == ViewArea.Floating)
            {
                window = dockingManager.CreateWindowForContent(content);
            }
            else
            {
                window = AddContentToZone(content, settings);
            }

            // The window tag lets ResetHorizontalZonePosition find the window of a view.
            window.RedockAllowed = false;
            window.Tag = view;

            if (settings.DockState == ViewArea.Floating && window.ParentForm != null)
            {
                window.ParentForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            }

            // The restore states are recorded after placement, so later restores return the
            // content to this position.
            RecordRestoreStates(content);

            if (settings.CannotHide)
            {
                // Without a caption bar the view offers no close or hide button.
                content.CaptionBar = false;
            }

            if (settings.DockState == ViewArea.Floating)
            {
                // Floating views are created hidden. ShowView brings them up on request.
                dockingManager.HideContent(content);
            }

            if (settings.ShowInMenu)
            {
                menuManager.CreateMenuItem(view, content, settings);
            }

            if (settings.AutoHide)
            {
                // Auto hide is toggled last, after the size, menu item and restore states are set.
                dockingManager.ToggleContentAutoHide(content);
            }
        }


        #region Docking manager setup

        /// <summary>
        /// Clears the context menu of the docking manager before it is shown
        /// </summary>
        private static void FixContextMenu(DockingManager manager)
        {
            // Every item is removed before the menu opens, so the docking manager's own context
            // menu never offers its commands.
            manager.ContextMenu += (x, e) => x.Items.Clear();
        }

        /// <summary>
        /// Prevents hiding of contents without title
        /// </summary>
        private static void PreventHidingUntitledContent(DockingManager manager)
        {
            // Contents with an empty title cannot be hidden; the hide is cancelled.
            manager.ContentHiding += (c, cea) =>
            {
                if (string.IsNullOrEmpty(c.Title))
                {
                    cea.Cancel = true;
                }
            };
        }

        /// <summary>
        /// Records the restore states of the content
        /// </summary>
        private static void RecordRestoreStates(Content content)
        {
            content.RecordAutoHideRestore();
            content.RecordDockingRestore();
            content.RecordFloatingRestore();
            content.RecordRestore();
        }

        /// <summary>
        /// Assigns the image of the settings to the content
        /// </summary>
        private void ApplyImage(Content content, ViewSettings settings)
        {
            if (settings.Image == null)
            {
                return;
            }

            // The index is taken before Add, so it points at the image about to be appended. The
            // list is shared by all contents and never shrinks, so indices stay stable.
            content.ImageIndex = imageList.Images.Count;
            content.ImageList = imageList;
            imageList.Images.Add(settings.Image);
        }

        #endregion


        #region Sizes

        /// <summary>
        /// Set autohide size
        /// </summary>
        private static void OverwriteAutohideSize(Content c, int? e)
        {
            if (!e.HasValue) return;

            c.FloatingSize = new Size(c.FloatingSize.Width, e.Value);
            c.AutoHideSize = new Size(c.AutoHideSize.Width, e.Value);
            c.DisplaySize = new Size(c.DisplaySize.Width, e.Value);
        }

        /// <summary>
        /// Set autohide width
        /// </summary>
        private static void OverwriteAutohideWidth(Content c, int? e)
        {
            if (!e.HasValue) return;

            c.FloatingSize = new Size(e.Value, c.FloatingSize.Height);
            c.AutoHideSize = new Size(e.Value, c.AutoHideSize.Height);
            c.DisplaySize = new Size(e.Value, c.DisplaySize.Height);
        }

        /// <summary>
        /// Applies the fixed height to the window and recalculates the zone areas
        /// <param name="windowContent">window to size</param>
        /// <param name="fixedHeight">window height</param>
        /// </summary>
        private static void SetWindowHorizontalConfigurationFromAutoHide(Window windowContent, int fixedHeight)
        {
            // The margin is added so that the content itself keeps the fixed height.
            windowContent.MinimalSize = new Size(windowContent.MinimalSize.Width, fixedHeight + windowContent.Margin.Vertical);
            windowContent.MinimumSize = new Size(windowContent.MinimumSize.Width, fixedHeight + windowContent.Margin.Vertical);

            decimal zoneHeight = windowContent.ParentZone.Height;
            var ratio = decimal.One;
            if (zoneHeight > decimal.Zero)
            {
                // Worked numbers: for a zone 400 pixels high the ratio is 1 / 400 * 100 = 0.25 and
                // the remaining space is 99.75. For a zone of height 0 or less the ratio stays 1
                // and the remaining space is 99.
                ratio = decimal.One / zoneHeight * 100;
            }

            var remainingSpace = 100 - ratio;

            // The area change is queued on the GUI thread, so it takes effect after the current
            // layout pass, using the values computed above.
            windowContent.BeginInvokeOnGui(window =>
            {
                windowContent.ZoneArea = ratio;
                DistributeZoneArea(windowContent, remainingSpace);
                windowContent.AutoSize = false;
                // Relayout applies the new zone areas right away.
                windowContent.ParentZone.RelayoutContents();
            });
        }

        /// <summary>
        /// Shares the given zone area equally between the other windows of the zone
        /// </summary>
        /// <param name="windowContent">the window to leave out</param>
        /// <param name="area">the area to share</param>
        private static void DistributeZoneArea(Window windowContent, decimal area)
        {
            var count = windowContent.ParentZone.Windows.Count;
            // A zone holding only this window has nobody to share the remaining area with.
            if (count == 1)
            {
                return;
            }

            // The window being sized is left out, so the remainder is split among count - 1
            // windows. With 3 windows and 99.75 remaining, each other window gets 49.875. The
            // return for count == 1 above avoids dividing by zero.
            var areaPerWindow = area / (decimal)(count - 1);

            foreach (Window window in windowContent.ParentZone.Windows)
            {
                if (window == windowContent)
                {
                    continue;
                }

                window.ZoneArea = areaPerWindow;
            }
        }

        /// <summary>
        /// Disposes the zone if it is not disposed yet
        /// </summary>
        private static void DisposeZone(Zone zone)
        {
            if (zone != null && !zone.IsDisposed)
            {
                zone.Dispose();
            }
        }

        #endregion


        #region Zones

        /// <summary>
        /// Adds the content to the zone of its dock state at the position of its settings
        /// </summary>
        /// <param name="content">the content to add</param>
        /// <param name="settings">the settings of the view</param>
        /// <returns>the created window</returns>
        private Window AddContentToZone(Content content, ViewSettings settings)
        {
            var zone = GetOrCreateZone((State)settings.DockState);

            var count = zone.Controls.OfType<WindowContentTabbed>().Count();

            // The order in which views were registered with the same DockState sets their
            // preferred position in the zone.
            var index = views
                .Where(viewElement => viewElement.Settings.DockState == settings.DockState)
                .Select(viewElement => viewElement.Settings)
                .ToList()
                .IndexOf(settings);

            // Index is the position of these settings among registered views with the same dock
            // state. Not found (-1) and 0 both fall back to count, so the window is appended. Any
            // index above count is capped to count. Example: index 3 with 2 tabbed windows gives
            // 2.
            index = index > 0 ? index : count;
            index = index < count ? index : count;

            return dockingManager.AddContentToZone(content, zone, index);
        }

        /// <summary>
        /// Gets the zone for the state and creates it if needed
        /// </summary>
        /// <param name="state">the targeted state of the zone</param>
        /// <returns>the fetched or created zone</returns>
        private Zone GetOrCreateZone(State state)
        {
            switch (state)
            {
                case State.DockTop:
                    return topZone = ApplyDockWindowBasedOnZoneVerticalPosition(topZone, State.DockTop);

                case State.DockRight:
                    return rightZone = ApplyDockWindowBasedOnZoneVerticalPosition(rightZone, State.DockRight);

                case State.DockBottom:
                    return bottomZone = ApplyDockWindowBasedOnZoneVerticalPosition(bottomZone, State.DockBottom);

                // Any state other than top, right or bottom, including floating, maps to the left
                // zone.
                default:
                    return leftZone = ApplyDockWindowBasedOnZoneVerticalPosition(leftZone, State.DockLeft);
            }
        }

        /// <summary>
        /// Gets the zone for the state without creating it
        /// </summary>
        /// <param name="state">the state of the zone</param>
        /// <returns>the zone or null</returns>
        private Zone GetZone(State state)
        {
            if (state == State.DockTop)
            {
                return topZone;
            }

            if (state == State.DockRight)
            {
                return rightZone;
            }

            if (state == State.DockBottom)
            {
                return bottomZone;
            }

            // Any state other than top, right or bottom yields the left zone, which may be null.
            return leftZone;
        }

        /// <summary>
        /// Recreates the zone if it is missing or disposed
        /// </summary>
        /// <param name="zone">the current zone</param>
        /// <param name="e">the state of the zone</param>
        /// <returns>the usable zone</returns>
        private Zone ApplyDockWindowBasedOnZoneVerticalPosition(Zone zone, State e)
        {
            // A zone disposed by the docking manager is replaced instead of reused.
            if (zone.NullOrDisposed())
            {
                zone = CreateZone(e);
                // Reordering after each new zone keeps the side zones innermost and the bottom
                // zone outermost, whatever order the zones were created in.
                ReorderZones(dockingManager);
            }

            return zone;
        }

        /// <summary>
        /// creates the zone with an empty default size
        /// </summary>
        /// <param name="zoneToMatch"></param>
        /// <returns></returns>
        private Zone CreateZone(State zoneToMatch)
        {
            var zone = (Zone)dockingManager.CreateZoneForContent(zoneToMatch);
            // The zone starts with no extent in its docking direction: a horizontal zone gets
            // height 0, any other width 0. It only grows as windows are added.
            zone.Size = zone.IsHorizontal() ? new Size(zone.Width, 0) : new Size(0, zone.Height);
            return zone;
        }

        /// <summary>
        /// Orders the side zones inner most and the bottom zone outer most
        /// </summary>
        private void ReorderZones(DockingManager manager)
        {
            if (!leftZone.NullOrDisposed())
            {
                manager.ReorderZoneToInnerMost(leftZone);
            }

            if (!rightZone.NullOrDisposed())
            {
                manager.ReorderZoneToInnerMost(rightZone);
            }

            if (!bottomZone.NullOrDisposed())
            {
                manager.ReorderZoneToOuterMost(bottomZone);
            }
        }

        #endregion


        #region Views

        /// <summary>
        /// Creates a wizard view
        /// </summary>
        /// <typeparam name="TView">the type of view</typeparam>
        /// <returns>The view settings</returns>
        private ITypeConfigured AddWizardView<TView>()
            where TView : Control
        {
            loggerManager.DebugLog("Add ViewType:" + typeof(TView).FullName);

            var settings = new ViewSettings(this);

            views.Add(new ViewElement(settings, new WizardViewFactory<TView>(context), this));

            return settings;
        }

        /// <summary>
        /// Closes the view and removes it from the docking manager and the menu
        /// </summary>
        /// <param name="settings">the settings of the view</param>
        /// <param name="view">the view to close</param>
        /// <returns>The task raising the close event</returns>
        private Task CloseView(ViewSettings settings, Control view)
        {
            loggerManager.DebugLog("Close view: " + view.Text);

            // OnClose runs on a thread pool thread, concurrently with the removal of the content
            // and menu item below. Handlers must not rely on the view still being docked.
            var task = Task.Run(() => settings.Events.OnClose(view));

            var content = dockingManager.Contents.Cast<Content>().FirstOrDefault(c => c.Tag == view);
            if (content != null)
            {
                loggerManager.DebugLog("Removing view from zones");

                var zone = GetZone(State.DockLeft);
                if (zone != null)
                {
                    zone.Controls.Remove(view);
                }

                zone = GetZone(State.DockRight);
                if (zone != null)
                {
                    zone.Controls.Remove(view);
                }

                zone = GetZone(State.DockTop);
                if (zone != null)
                {
                    zone.Controls.Remove(view);
                }

                zone = GetZone(State.DockBottom);
                if (zone != null)
                {
                    zone.Controls.Remove(view);
                }
            }

            menuManager.DeleteMenuItem(settings.ParentMenuItem, view);

            // The content may already be gone, for example after the docking manager removed it
            // itself, so it is only removed when still present.
            if (content != null && dockingManager.Contents.Contains(content))
            {
                dockingManager.Contents.Remove(content);
            }

            return task;
        }

        /// <summary>
        /// Actually does an action
        /// </summary>
        /// <param name="affectedElements">the elements we want to close or reactivate</param>
        /// <param name="ac">the action we want to perform on each of these</param>
        private void PerformOnAllViewElements(IEnumerable<ViewElement> affectedElements, Action<ViewElement> ac)
        {
            // While suspended, requests are dropped rather than queued, and the layout update
            // below is skipped too. Only the OnChange in ResumeEvents re-evaluates afterwards; a
            // skipped connection refresh is not replayed.
            if (eventSuspension)
            {
                loggerManager.DebugLog($"suspended events...");
                return;
            }
            try
            {
                // Layout is suspended while views are created or closed, and resumed in finally
                // even if an action throws.
                dockingManager.Container.SuspendLayout();

                foreach (var ve in affectedElements)
                {
                    ac(ve);
                }
            }
            finally
            {
                dockingManager.Container.ResumeLayout();
            }

            UpdateAutoHideViewWindows();
        }

        /// <summary>
        /// Updates the heights of the windows in the left and right zones
        /// </summary>
        private void UpdateAutoHideViewWindows()
        {
            // GetOrCreateZone creates the left and right zones even when no view is docked there.
            ResetHorizontalZonePosition(GetOrCreateZone(State.DockLeft), ViewArea.AutoHideLeft);
            ResetHorizontalZonePosition(GetOrCreateZone(State.DockRight), ViewArea.AutoHideRight);
        }

        /// <summary>
        /// Applies the configured height of the first view of the area to its window in the zone
        /// </summary>
        /// <param name="horizontalZone">the zone holding the windows</param>
        /// <param name="viewArea">the area of the views</param>
        private void ResetHorizontalZonePosition(Zone horizontalZone, ViewArea viewArea)
        {
            // Only the first element in registration order that has a configured height is used
            // for the area.
            var elementsForMove = views.Where(ve => ve.Settings.DockState == viewArea);
            var heightElement = elementsForMove.Where(
                element => element.Settings.Height.HasValue).FirstOrDefault();

            if (heightElement == null) return;

            // Only elements with exactly one view are sized, because the window is matched against
            // Views[0].
            if (heightElement.Views.Count != 1) return;

            var elementWindowContentWrapper = horizontalZone.Windows.Cast<Window>().Where(window => window.Tag == heightElement.Views[0]).SingleOrDefault();

            if (elementWindowContentWrapper == null) return;

            var height = heightElement.Settings.Height;
            if (height.HasValue)
            {
                SetWindowHorizontalConfigurationFromAutoHide(elementWindowContentWrapper, height.Value);
            }
        }

        #endregion


        #region ContentHandler

        /// <summary>
        /// Raises the opening event of the view whose content opens from auto hide
        /// </summary>
        /// <param name="pattern">the event data</param>
        private void OnContentAutoHideOpening(EventPattern<EventArgs> pattern)
        {
            var content = (Content)pattern.Sender;
            loggerManager.DebugLog("Content auto hide opening: {0}", content.FullTitle);
            // SingleOrDefault throws if two elements hold the same control. Each created control
            // is added to exactly one element.
            var te = views.SingleOrDefault(ve => ve.Views.Contains(content.Control));
            te?.OnOpening(content.Control);
        }

        /// <summary>
        /// Raises the hide event of the view whose content was hidden
        /// </summary>
        private void OnContentHidden(Content c, EventArgs e)
        {
            loggerManager.DebugLog("Content Hidden: {0}", c.Title);
            var ve = views.Where(v => v.Views.Contains(c.Control)).SingleOrDefault();
            if (ve == null)
            {
                return;
            }

            ve.OnHide(c.Control);
        }

        /// <summary>
        /// Raises the show event of the view whose content was shown
        /// </summary>
        private void OnContentShown(Content c, EventArgs e)
        {
            loggerManager.DebugLog("Content Shown: {0}", c.Title);
            var ve = views.Where(v => v.Views.Contains(c.Control)).SingleOrDefault();
            if (ve == null)
            {
                return;
            }

            ve.OnShow(c.Control);
        }

        private void OnConnectionStatusChanged(ConnectionStatus c)
        {
            OnChange();
        }

        /// <summary>
        /// An IWizardStep has been displayed.
        /// </summary>
        /// <param name="c">The displayed step</param>
        private void OnStepDisplayedChanged(IWizardStep c)
        {
            OnChange();
        }

        /// <summary>
        /// The project information has changed.
        /// </summary>
        /// <param name="c"></param>
        private void OnProjectChanged(ProjectInfo c)
        {
            OnChange();
        }

        /// <summary>
        /// Shows the requested views
        /// </summary>
        /// <param name="c">The request naming the content to show</param>
        private void OnShowViewRequested(ShowViewEventArgs c)
        {
            if (c == null)
            {
                return;
            }

            ShowView(c.ViewName);
        }

        /// <summary>
        /// Hides the requested views
        /// </summary>
        /// <param name="c">The request naming the content to hide</param>
        private void OnViewHideRequested(ViewHideRequestEventArgs c)
        {
            if (c == null)
            {
                return;
            }

            HideView(c.ViewContentName);
        }

        #endregion

        #region component settings - in particular subscriptions

        private void BeginSendingEvents()
        {
            // Without a docking manager, no show or hide events reach the elements.
            if (dockingManager != null)
            {
                dockingManager.ContentShown += OnContentShown;
                dockingManager.ContentHidden += OnContentHidden;
            }

            if (eventAggregator == null)
            {
                return;
            }

            // UIThread makes Prism call these handlers on the UI thread, which the docking calls
            // require.
            eventAggregator.GetEvent<DeviceConnectedEvent>()?.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<DeviceDisconnectedEvent>()?.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);

            eventAggregator.GetEvent<ProjectLoadedEvent>()?.Subscribe(OnProjectChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<ProjectUnloadedEvent>()?.Subscribe(OnProjectChanged, ThreadOption.UIThread);

            eventAggregator.GetEvent<StepDisplayedEvent>()?.Subscribe(OnStepDisplayedChanged, ThreadOption.UIThread);

            eventAggregator.GetEvent<RefreshAllDrivesFinishedEvent>()?.Subscribe(OnRefreshAllDrivesFinished, ThreadOption.UIThread);

            eventAggregator.GetEvent<ShowViewEvent>()?.Subscribe(OnShowViewRequested, ThreadOption.UIThread);

            eventAggregator.GetEvent<ViewHideRequestEvent>()?.Subscribe(OnViewHideRequested, ThreadOption.UIThread);
        }

        /// <summary>
        /// Removes all subscriptions
        /// </summary>
        private void EndListeningToInformation()
        {
            if (dockingManager != null)
            {
                dockingManager.ContentShown -= OnContentShown;
                dockingManager.ContentHidden -= OnContentHidden;
            }

            if (eventAggregator == null)
            {
                return;
            }

            // The same method groups are passed as when subscribing, so the matching subscriptions
            // are removed.
            eventAggregator.GetEvent<DeviceConnectedEvent>()?.Unsubscribe(OnConnectionStatusChanged);
            eventAggregator.GetEvent<DeviceDisconnectedEvent>()?.Unsubscribe(OnConnectionStatusChanged);

            eventAggregator.GetEvent<ProjectLoadedEvent>()?.Unsubscribe(OnProjectChanged);
            eventAggregator.GetEvent<ProjectUnloadedEvent>()?.Unsubscribe(OnProjectChanged);

            eventAggregator.GetEvent<StepDisplayedEvent>()?.Unsubscribe(OnStepDisplayedChanged);

            eventAggregator.GetEvent<RefreshAllDrivesFinishedEvent>()?.Unsubscribe(OnRefreshAllDrivesFinished);

            eventAggregator.GetEvent<ShowViewEvent>()?.Unsubscribe(OnShowViewRequested);

            eventAggregator.GetEvent<ViewHideRequestEvent>()?.Unsubscribe(OnViewHideRequested);
        }

        #endregion
    }

}

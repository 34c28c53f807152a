namespace Core.Modules.WindowManager.View
{
    using ActiproSoftware.Products.Docking;
    using ActiproSoftware.Windows.Controls.Docking;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for WindowManagerView.xaml
    /// </summary>
    public partial class WindowManagerView : IDisposable
    {
        /// <summary>
        /// The resource key of the background referenced by each document window.
        /// </summary>
        private const string DocumentBackgroundResourceKey = "DocumentWindowBackground";

        /// <summary>
        /// The resource key of the default tab tint brush.
        /// </summary>
        private const string DefaultTabTintBrushResourceKey = "DefaultTabTintBrush";

        /// <summary>
        /// The resource key of the document window background brush.
        /// </summary>
        private const string DocumentBackgroundBrushResourceKey = "DocumentWindowBackgroundBrush";

        /// <summary>
        /// The event aggregator.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ICustomLogger logger;

        /// <summary>
        /// The window layouts.
        /// </summary>
        private readonly List<WindowLayout> windowLayouts;

        /// <summary>
        /// The disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The layout type.
        /// </summary>
        private WindowLayoutType layoutType;

        /// <summary>
        /// The localization provider.
        /// </summary>
        private ILocalizationProvider localizationProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowManagerView"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="localizationProvider">The localization Provider.</param>
        public WindowManagerView(IEventAggregator eventAggregator, ICustomLogger logger, ILocalizationProvider localizationProvider)
        {
            this.eventAggregator = eventAggregator;

            InitializeComponent();

            this.logger = logger;
            this.localizationProvider = localizationProvider;
            this.windowLayouts = new List<WindowLayout>();
            this.layoutType = WindowLayoutType.StandardMDI;

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += this.LanguageChanged;
            }

            this.InitializeDockSite();
        }

        /// <summary>
        /// Occurs when window is closed.
        /// </summary>
        public event EventHandler<WindowEventArgs> WindowClosing;

        /// <summary>
        /// Gets or sets the launch new custom window.
        /// </summary>
        /// <value>
        /// The launch new custom window.
        /// </value>
        public Action<object> LaunchNewCustomWindow { get; set; }

        /// <summary>
        /// Gets or sets the window layout settings.
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public WindowLayoutType LayoutType
        {
            get
            {
                return this.layoutType;
            }

            set
            {
                // Leaving the cascading mode saves the current bounds first, so they can be
                // restored when the host is loaded again after a later switch back. The check
                // reads the old mode, before the new value is stored.
                if (this.layoutType == WindowLayoutType.StandardMDI)
                {
                    this.UnsubscribeHostLoaded();
                    this.SaveWindowLayouts();
                }

                this.layoutType = value;
                // The primary dock host is only available after a layout pass, so one is forced
                // here when it is still missing; without it the MDI host lookups below find
                // nothing.
                if (this.dockSite.PrimaryDockHost == null)
                {
                    this.dockSite.UpdateLayout();
                }

                if (this.layoutType == WindowLayoutType.StandardMDI)
                {
                    this.dockSite.MdiKind = MdiKind.Standard;
                    // Bounds are reapplied from the stored layouts each time the standard MDI host
                    // raises Loaded, which happens after the switch back from tabs.
                    this.SubscribeHostLoaded();
                }
                else
                {
                    this.dockSite.MdiKind = MdiKind.Tabbed;
                    var primaryDockHost = this.dockSite?.PrimaryDockHost;
                    var mdiHost = primaryDockHost?.MdiHost as TabbedMdiHost;
                    if (mdiHost != null)
                    {
                        mdiHost.HasTabCloseButtons = true;
                        var tabbedContainer = mdiHost.Child as TabbedMdiContainer;
                        if (tabbedContainer != null)
                        {
                            // The tab control style is looked up with a numeric resource key, not
                            // a string key. The cast throws when the entry is missing or is not a
                            // Style.
                            tabbedContainer.TabControlStyle = (Style)this.Resources[600097];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Activates the window.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="windowId">The id of window to activate</param>
        /// <param name="view">The content view.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="windowLayout">The window layout.</param>
        /// <param name="tabBackColor">Color of the tab control.</param>
        /// <param name="tabTooltip">The tooltip of the tab control.</param>
        public void ActivateWindow(string title, Guid windowId, IView view, string tooltip, WindowLayout windowLayout = null, SolidColorBrush tabBackColor = null, string tabTooltip = null)
        {
            //The grid is used so that the Display Blocker can be added to it and display on top of the view
            Grid viewContentHost = new Grid();

            // The blocker is created before the grid is filled so that it starts hidden or shown
            // according to the view's current activity.
            WindowContentBlocker displayBlocker = this.LogicalImageBlocker(title, view);

            viewContentHost.Children.Add(GetUserControl(view));
            // The view must stay at index 0 and the blocker at index 1. CanWindowClose, GetView
            // and BindContentViewToWindow all read the grid children by these positions.
            viewContentHost.Children.Add(displayBlocker);

            var newDoc = new ExtendedDocumentWindow(this.dockSite, string.Empty, string.Empty, null, viewContentHost)
            {
                Title = title,
                WindowId = windowId,
                TabBackColor = tabBackColor
            };

            // The window is activated before it is sized, so it already belongs to the MDI host
            // when its bounds are set.
            newDoc.Activate();

            // Sets the boundary of the window, using the layout object if available
            this.UpdateWindowSize(view, windowLayout, newDoc);

            if (string.IsNullOrWhiteSpace(tooltip) == false)
            {
                System.Windows.Controls.TextBlock tooltipTextBlock = new System.Windows.Controls.TextBlock();
                tooltipTextBlock.Text = tooltip;
                tooltipTextBlock.ToolTip = tooltip;
                newDoc.ToolTip = tooltipTextBlock;
            }

            if (string.IsNullOrWhiteSpace(tabTooltip) == false)
            {
                newDoc.TabToolTip = tabTooltip;
            }

            this.ApplyTabStyle(newDoc);
            // A layout entry is only stored in cascading mode, and it holds the bounds as they are
            // after UpdateWindowSize has run.
            this.AddWindowLayout(newDoc);
        }

        /// <summary>
        /// Brings to top.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        public void BringToTop(Guid windowId)
        {
            var view = this.GetDocumentWindowWithId(windowId);
            view?.Activate(true);
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        public void CloseWindow(Guid windowId)
        {
            // Runs on the UI thread, because this method can be called from other threads and
            // window.Close raises the closing handlers that touch WPF elements.
            this.Dispatcher.Invoke(() =>
            {
                var window = this.GetDocumentWindowWithId(windowId);

                if (window != null)
                {
                    try
                    {
                        window.Close();
                    }
                    catch (Exception ex)
                    {
                        // A failing close is only logged, so one window that cannot close does not
                        // stop the caller.
                        this.logger.Warn(ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Dispose the objects
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the window layout.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>#Layout object.</returns>
        public WindowLayout GetWindowLayout(Guid windowId)
        {
            DocumentWindow win = this.GetDocumentWindowWithId(windowId);

            if (win != null)
            {
                var height = win.StandardMdiBounds.Height;
                var width = win.StandardMdiBounds.Width;
                var top = win.StandardMdiBounds.Top;
                var left = win.StandardMdiBounds.Left;

                // The window id is stored as its string form, because RestoreWindowLayouts matches
                // layouts by string comparison.
                return new WindowLayout(height, width, top, left, windowId.ToString());
            }

            // Returns null when no extended document window has this id.
            return null;
        }

        /// <summary>
        /// Restores the layout.
        /// </summary>
        public void ResetLayout()
        {
            // Resets the window to default layout
            if (this.dockSite.DocumentWindows.Count > 0)
            {
                // Only the first document window is destroyed, even when more are open. The stored
                // layouts are cleared in every case.
                this.dockSite.DocumentWindows[0].Destroy();
            }

            // Clear the previous windowLayout objects
            this.windowLayouts.Clear();
        }

        /// <summary>
        /// Tiles the cascade.
        /// </summary>
        public void TileCascade()
        {
            // In tabbed mode the MDI host is not a StandardMdiHost, so the arrange commands do
            // nothing there.
            var mdiHost = this.dockSite?.PrimaryDockHost?.MdiHost as StandardMdiHost;

            if (mdiHost != null)
            {
                mdiHost.Cascade();
            }
        }

        /// <summary>
        /// Tiles the horizontally.
        /// </summary>
        public void TileHorizontally()
        {
            var mdiHost = this.dockSite?.PrimaryDockHost?.MdiHost as StandardMdiHost;

            if (mdiHost != null)
            {
                mdiHost.TileHorizontally();
            }
        }

        /// <summary>
        /// Tiles the vertically.
        /// </summary>
        public void TileVertically()
        {
            var mdiHost = this.dockSite?.PrimaryDockHost?.MdiHost as StandardMdiHost;

            if (mdiHost != null)
            {
                mdiHost.TileVertically();
            }
        }

        /// <summary>
        /// Update the layout information of the window
        /// </summary>
        public void UpdateWindowLayout()
        {
            if (this.layoutType == WindowLayoutType.StandardMDI)
            {
                // In tabbed mode the stored layouts are kept unchanged and nothing is applied.
                this.RestoreWindowLayouts();
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.localizationProvider != null)
                    {
                        // Detaching the handler releases the provider's reference to this view.
                        // Clearing the field makes a second dispose skip this step.
                        this.localizationProvider.LanguageChanging -= this.LanguageChanged;
                        this.localizationProvider = null;
                    }
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Determines whether this instance [can window   close] the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can window close] the specified sender; otherwise, <c>false</c>.
        /// </returns>
        private static bool CanWindowClose(object sender)
        {
            // The window content must be a Grid whose first child is the view; anything else can
            // always close. A sender that is not a ContentControl throws on the cast.
            var grid = (sender != null ? ((ContentControl)sender).Content : null) as Grid;

            if (grid?.Children != null && grid.Children.Count > 0)
            {
                var containedView = grid.Children[0] as IViewWithClosing;
                if (containedView != null)
                {
                    // Should the result be null, it means, that the IViewWithClosing doesn't implement the close dialog feature -> no dialog needed
                    return (containedView.CanClose == null) || containedView.CanClose();
                }
            }

            return true;
        }

        /// <summary>
        /// Retrieves a casted UserControl from an IView object.
        /// </summary>
        /// <param name="sender">The used IView object.</param>
        /// <returns>The forwarded IView or null.</returns>
        private static UserControl GetUserControl(object sender)
        {
            try
            {
                // When the sender is not an IView, or ToUserControl does not return a UserControl,
                // the cast throws and the sender itself is tried as a UserControl, which may give
                // null.
                return (UserControl)(sender != null ? ((IView)sender).ToUserControl() : null);
            }
            catch
            {
                return sender as UserControl;
            }
        }

        /// <summary>
        /// Retrieves the view of a DockingWindow contained within a ExtendedDocumentWindow element.
        /// </summary>
        /// <param name="sender">The DockingWindow element</param>
        /// <returns>The IView object or null</returns>
        private static IView GetView(object sender)
        {
            var box = sender as ExtendedDocumentWindow;
            var itemsGrid = box?.Content as Grid;

            if (itemsGrid?.Children != null && itemsGrid.Children.Count > 0)
            {
                var result = itemsGrid.Children[0] as IView;
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes all separator entries from a ContextMenu (starting from behind).
        /// </summary>
        /// <param name="sender">The ContextMenu object.</param>
        private static void TrimMenu(object sender)
        {
            var menu = sender as ContextMenu;
            if (menu?.Items != null)
            {
                // Items are walked from the last index down, so a removal does not shift the
                // indexes that are still to be checked.
                var index = menu.Items.Count - 1;
                while (index >= 0)
                {
                    if (menu.Items[index] is Separator)
                    {
                        menu.Items.Remove(menu.Items[index]);
                    }

                    index--;
                }
            }
        }

        /// <summary>
        /// Adds the defaultContextMenuEntries which are always available when performing a right-click.
        /// </summary>
        /// <param name="contextMenu">The context menu for window manager</param>
        private void AddDefaultContextMenuEntries(ContextMenu contextMenu)
        {
            MenuItem newWindowMenuItem = new MenuItem { Header = this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.NewWindow) };

            newWindowMenuItem.Click += this.OnNewWindowMenuItem;
            contextMenu.Items.Add(newWindowMenuItem);
        }

        /// <summary>
        /// Removes every menu entry except the translated docking entries, provided that at least one of those entries is present.
        /// </summary>
        /// <param name="contextMenu">The context menu for window manager</param>
        private void RemoveNonPreservedEntries(ContextMenu contextMenu)
        {
            var translatedEntriesToPreserve = new List<string>
            {
                this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.ContentExplorer),
                this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.NavigationList),
                this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.TabFlipper)
            };

            // When none of the three docking entries is present, the menu is left as it is.
            // Cast<MenuItem> throws if the menu holds an item that is not a MenuItem, which is why
            // separators are removed first.
            if (!contextMenu.Items.Cast<MenuItem>().Any(x => x != null && x.Header != null && translatedEntriesToPreserve.Contains(x.Header.ToString())))
            {
                return;
            }

            // The loop counts backwards so that removing an item does not skip the one after it.
            // Entries whose header is null would throw on ToString here.
            for (var index = contextMenu.Items.Count - 1; index >= 0; index--)
            {
                var menuItem = contextMenu.Items[index] as MenuItem;
                // Entries are matched by translated header text, so the list has to be built with
                // the current language; the same texts are pushed to the docking resources in
                // LanguageChanged.
                if (menuItem != null && !translatedEntriesToPreserve.Contains(menuItem.Header.ToString()))
                {
                    contextMenu.Items.Remove(menuItem);
                }
            }
        }

        /// <summary>
        /// Sets the focus state of the views of all document windows other than the specified one.
        /// </summary>
        /// <param name="sender">The ActiproSoftware.Windows.Controls.Docking.DockingWindow object.</param>
        /// <param name="otherViewsFocused">The focus state assigned to the views of the other document windows.</param>
        private void AddOrRemoveActiveView(object sender, bool otherViewsFocused)
        {
            var win = sender as ExtendedDocumentWindow;
            if (win == null)
            {
                return;
            }

            foreach (DocumentWindow documentWindow in this.dockSite.DocumentWindows)
            {
                var document = documentWindow as ExtendedDocumentWindow;
                Guid? documentId = document?.UniqueId;
                // The window being activated or deactivated is skipped, so only the other windows'
                // views change their focus state. A window that is not an ExtendedDocumentWindow
                // has no id and is not skipped.
                if (documentId.HasValue && documentId.Value == win.UniqueId)
                {
                    continue;
                }

                var view = GetView(document);

                if (view != null)
                {
                    // Activation passes false and deactivation passes true, so the other views
                    // lose the focus flag when a window is activated and get it back when it is
                    // deactivated.
                    view.HasFocus = otherViewsFocused;
                }
            }
        }

        /// <summary>
        /// Create and Return logical display blocker. This object prevents the user from viewing/ also interacting with the files when new file is being opened.
        /// </summary>
        /// <param name="title">The title of the content being opened.</param>
        /// <param name="view">The view of the content being opened used for trigerring relevant operation.</param>
        /// <returns>The logical display blocker object</returns>
        private WindowContentBlocker LogicalImageBlocker(string title, IView view)
        {
            WindowContentBlocker displayBlocker = new WindowContentBlocker(this.eventAggregator) { Visibility = Visibility.Collapsed };

            // The blocker follows the view's activity changes. This handler is removed again in
            // BindContentViewToWindow, before the blocker is disposed.
            view.ActivityChanged += displayBlocker.ChangeVisibility;
            displayBlocker.TextContent = title;
            // Sets the starting visibility by hand, because ActivityChanged only fires on later
            // changes.
            displayBlocker.ChangeVisibility(null, new ContentActiveEventArgs { IsActive = view.IsActive });

            displayBlocker.CloseView += (r, s) =>
                {
                    // Closes whichever window is active at that moment, which is not always the
                    // window that holds this blocker.
                    this.dockSite.ActiveWindow.Close();
                };

            displayBlocker.RescanView += (r, s) =>
                {
                    /* This scenario will occur when the inactive content is activated. In normal mode when window is opened, the blocker is shown until the whole
                    file is loaded and hence no special action is required. However, in case of inactive window, since the blocker will be hidden in case of inactive
                    window, a trigger is required to enable and load the window correctly.
                    The reconnect datasource is used which will rescan all the images and show it, then the visibility of the blocker
                    is updated according to the activity of the view*/
                    if (view.ReconnectDataSource != null)
                    {
                        view.ReconnectDataSource();
                    }

                    // After the rescan the blocker is shown or hidden by the view's activity at
                    // that moment.
                    displayBlocker.ChangeVisibility(null, new ContentActiveEventArgs { IsActive = view.IsActive });
                };

            return displayBlocker;
        }

        /// <summary>
        /// Releases the content view of the specified window and raises the WindowClosing event.
        /// </summary>
        /// <param name="newDoc">The window whose content is released.</param>
        private void BindContentViewToWindow(ExtendedDocumentWindow newDoc)
        {
            // When nothing listens to WindowClosing, the content is neither released nor cleared
            // and stays on the window.
            if (this.WindowClosing == null)
            {
                return;
            }

            var itemsGrid = newDoc.Content as Grid;

            if (itemsGrid?.Children != null)
            {
                if (itemsGrid.Children.Count > 0)
                {
                    IView view = itemsGrid.Children[0] as IView;

                    if (itemsGrid.Children.Count > 1)
                    {
                        // Accessing second grid for display blocker
                        WindowContentBlocker displayBlocker = itemsGrid.Children[1] as WindowContentBlocker;

                        if (displayBlocker != null)
                        {
                            if (view != null)
                            {
                                // The handler is removed before the blocker is disposed, so the
                                // view no longer holds a reference to it.
                                view.ActivityChanged -= displayBlocker.ChangeVisibility;
                            }

                            displayBlocker.Dispose();
                        }
                    }

                    // Dispose is a delegate on the view and may be null; it is only called when it
                    // is set.
                    if (view != null && view.Dispose != null)
                    {
                        view.Dispose();
                    }
                }

                // The grid is emptied after the view and blocker are released, so neither stays in
                // the visual tree of the closed window.
                itemsGrid.Children.Clear();
            }

            EventHandler<WindowEventArgs> eventHandler = this.WindowClosing;
            if (eventHandler != null)
            {
                WindowEventArgs args = new WindowEventArgs { Title = newDoc.Title, WindowId = newDoc.WindowId };
                // Listeners are notified after the content has been released, and get the window's
                // title and id.
                eventHandler(this, args);
            }

            // Releasing the content detaches the grid from the window.
            newDoc.Content = null;
        }

        /// <summary>
        /// Handles the WindowActivated event of the dockSite control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs" /> instance containing the event data.</param>
        private void DockSite_WindowActivated(object sender, DockingWindowEventArgs e)
        {
            ExtendedDocumentWindow activeWindow = e.Window as ExtendedDocumentWindow;
            this.AddOrRemoveActiveView(activeWindow, false);
        }

        /// <summary>
        /// DockingSite Window Close Event Handler
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">Event Called</param>
        private void DockSite_WindowClosing(object sender, DockingWindowsEventArgs e)
        {
            if (e.Windows != null)
            {
                foreach (DockingWindow win in e.Windows)
                {
                    // A single window that refuses to close cancels the whole close request and
                    // stops the loop. Windows handled earlier in the same request have already had
                    // their content released.
                    if (!CanWindowClose(win as ExtendedDocumentWindow))
                    {
                        e.Cancel = true;
                        return;
                    }

                    this.BindContentViewToWindow(win as ExtendedDocumentWindow);
                }
            }
        }

        /// <summary>
        /// Handles the WindowDeactivated event of the dockSite control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs" /> instance containing the event data.</param>
        private void DockSite_WindowDeactivated(object sender, DockingWindowEventArgs e)
        {
            ExtendedDocumentWindow activeWindow = e.Window as ExtendedDocumentWindow;
            this.AddOrRemoveActiveView(activeWindow, true);
        }

        /// <summary>
        /// Gets the window with the id provided
        /// </summary>
        /// <param name="windowId">Identifier for the window.</param>
        /// <returns>current window if found; otherwise null</returns>
        private DocumentWindow GetDocumentWindowWithId(Guid windowId)
        {
            return this.dockSite.DocumentWindows.FirstOrDefault(
                u =>
                    {
                        var win = u as ExtendedDocumentWindow;
                        // Windows that are not ExtendedDocumentWindow never match. When ids
                        // repeat, the first window found is returned.
                        return win != null && win.WindowId == windowId;
                    });
        }

        /// <summary>
        /// Languages the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LanguageChangedEventArgs" /> instance containing the event data.</param>
        private void LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Replaces the docking library's own strings for these menu entries with the
            // translations, so the names match the texts RemoveNonPreservedEntries looks for. This
            // only runs on a language change, not at start-up.
            SR.SetCustomString(SRName.Docking_DockContentExplorer.ToString(), this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.ContentExplorer));
            SR.SetCustomString(SRName.Docking_NavigationList.ToString(), this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.NavigationList));
            SR.SetCustomString(SRName.Docking_DockTabFlipper.ToString(), this.localizationProvider.GetTranslation(Core.Lib.Properties.Resources.TabFlipper));
        }

        /// <summary>
        /// Handles the Loaded event of the standard MDI host.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.RestoreWindowLayouts();
        }

        /// <summary>
        /// Called when [new window menu item].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void OnNewWindowMenuItem(object sender, RoutedEventArgs e)
        {
            this.LaunchNewCustomWindow?.Invoke(sender);
        }

        /// <summary>
        /// Handles the MenuOpening event of the dockSite control. This is hard coded scope to remove the old menu item and update with new value again
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingMenuEventArgs" /> instance containing the event data.</param>
        private void OnWindowMenuOpening(object sender, DockingMenuEventArgs e)
        {
            var tempContextMenu = e.Menu as ContextMenu;
            // The order matters: separators go first, so the Cast in RemoveNonPreservedEntries
            // only sees menu items. The custom entry is added last, so it is never removed by the
            // trimming.
            TrimMenu(tempContextMenu);
            this.RemoveNonPreservedEntries(tempContextMenu);
            this.AddDefaultContextMenuEntries(tempContextMenu);
        }

        /// <summary>
        /// Initializes the window manager.
        /// </summary>
        private void InitializeDockSite()
        {
            // Tool windows cannot dock in this site, so only document windows are handled.
            this.dockSite.CanToolWindowsDock = false;
            // WindowsClosing can cancel a close, which lets a view refuse to close through
            // CanWindowClose.
            this.dockSite.WindowsClosing += this.DockSite_WindowClosing;
            this.dockSite.WindowActivated += this.DockSite_WindowActivated;
            this.dockSite.WindowDeactivated += this.DockSite_WindowDeactivated;
            this.dockSite.MenuOpening += this.OnWindowMenuOpening;
        }

        /// <summary>
        /// Updates the size of the window with the value available in the layout object, or with the size of the view when no layout object is given.
        /// </summary>
        /// <param name="view">The content view.</param>
        /// <param name="layoutObject">The layout object.</param>
        /// <param name="newWindow">The new window.</param>
        private void UpdateWindowSize(IView view, WindowLayout layoutObject, ExtendedDocumentWindow newWindow)
        {
            // Sizing only applies in cascading mode, because tabbed windows have no standard MDI
            // bounds to set.
            if (this.layoutType != WindowLayoutType.StandardMDI)
            {
                return;
            }

            if (layoutObject == null)
            {
                Rect bounds = newWindow.StandardMdiBounds;
                double windowWidth = bounds.Width;
                double windowHeight = bounds.Height;

                if (double.IsNaN(view.Width))
                {
                    // When the view has no fixed width, the current width is made one unit larger.
                    // Example: a width of 400 becomes 401.
                    ++windowWidth;
                }
                else
                {
                    windowWidth = view.Width;
                }

                // A view without a fixed height keeps the window's current height. Only a set
                // height replaces it.
                if (!double.IsNaN(view.Height))
                {
                    windowHeight = view.Height;
                }

                // The fallback layout keeps the window's current position and has an empty id, so
                // it is never stored or matched.
                layoutObject = new WindowLayout(windowHeight, windowWidth, newWindow.StandardMdiBounds.Top, newWindow.StandardMdiBounds.Left, string.Empty);
            }

            try
            {
                // The Rect constructor throws on a negative width or height, so invalid sizes are
                // only logged and the window keeps its old bounds.
                newWindow.StandardMdiBounds = new Rect(layoutObject.Left, layoutObject.Top, layoutObject.Width, layoutObject.Height);
            }
            catch (System.Exception e)
            {
                this.logger.Debug(Lib.Properties.Resources.ErroNewtonWindowBoundsFormat + e.Message);
            }

            // Forces a layout pass so the new bounds take effect at once.
            this.dockSite.UpdateLayout();
        }

        /// <summary>
        /// Applies the tab and background styling to the specified document window.
        /// </summary>
        /// <param name="window">The document window.</param>
        private void ApplyTabStyle(DocumentWindow window)
        {
            // The background is first linked to the resource by key and then, below, set directly
            // from the brush resource. The direct value replaces that link.
            window.SetResourceReference(Control.BackgroundProperty, DocumentBackgroundResourceKey);

            if (this.layoutType == WindowLayoutType.TabbedWindows)
            {
                var mdiHost = this.dockSite.PrimaryDockHost.MdiHost as TabbedMdiHost;
                if (mdiHost != null)
                {
                    var tabbedContainer = mdiHost.Child as TabbedMdiContainer;
                    if (tabbedContainer != null)
                    {
                        tabbedContainer.TabControlStyle = (Style)this.Resources[600097];
                    }
                    else
                    {
                        // After a split, the tabbed host holds a SplitContainer instead of one
                        // container, so each tabbed container inside it gets the style. Only
                        // direct children are styled.
                        var splitContainer = mdiHost.Child as SplitContainer;
                        if (splitContainer != null)
                        {
                            foreach (FrameworkElement child in splitContainer.Children)
                            {
                                var childContainer = child as TabbedMdiContainer;
                                if (childContainer != null)
                                {
                                    childContainer.TabControlStyle = (Style)this.Resources[600097];
                                }
                            }
                        }
                    }
                }
            }

            Color? tabColor = (window as ExtendedDocumentWindow)?.TabBackColor?.Color;
            // The window's own tab color is used when it has one; otherwise the default tint brush
            // is used. The cast throws when that resource is missing.
            window.TabTintColor = tabColor ?? ((SolidColorBrush)this.Resources[DefaultTabTintBrushResourceKey]).Color;
            window.Background = (SolidColorBrush)this.Resources[DocumentBackgroundBrushResourceKey];
        }

        /// <summary>
        /// Stores the current bounds of the specified window when the cascading layout is used.
        /// </summary>
        /// <param name="newDoc">The document window.</param>
        private void AddWindowLayout(ExtendedDocumentWindow newDoc)
        {
            if (this.layoutType == WindowLayoutType.StandardMDI && newDoc != null)
            {
                this.windowLayouts.Add(new WindowLayout(newDoc.StandardMdiBounds.Height, newDoc.StandardMdiBounds.Width, newDoc.StandardMdiBounds.Top, newDoc.StandardMdiBounds.Left, newDoc.WindowId.ToString()));
            }
        }

        /// <summary>
        /// Replaces the stored layouts with the current bounds of all document windows.
        /// </summary>
        private void SaveWindowLayouts()
        {
            // The list is rebuilt from the open windows, so layouts of closed windows are dropped.
            this.windowLayouts.Clear();

            foreach (DocumentWindow window in this.dockSite.DocumentWindows)
            {
                this.AddWindowLayout(window as ExtendedDocumentWindow);
            }
        }

        /// <summary>
        /// Applies the stored layouts to the document windows.
        /// </summary>
        private void RestoreWindowLayouts()
        {
            foreach (DocumentWindow documentWindow in this.dockSite.DocumentWindows)
            {
                var window = documentWindow as ExtendedDocumentWindow;
                if (window == null)
                {
                    continue;
                }

                // Windows that have no stored layout are still activated but keep their current
                // bounds.
                WindowLayout tempWindowLayout = this.windowLayouts.FirstOrDefault(p => p.Id == window.WindowId.ToString());

                // Each window is activated in turn, so the last window in the list ends up active.
                window.Activate();

                if (tempWindowLayout != null)
                {
                    window.StandardMdiBounds = new Rect(tempWindowLayout.Left, tempWindowLayout.Top, tempWindowLayout.Width, tempWindowLayout.Height);
                    window.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Subscribes to the Loaded event of the standard MDI host.
        /// </summary>
        private void SubscribeHostLoaded()
        {
            var mdiHost = this.dockSite?.PrimaryDockHost?.MdiHost as StandardMdiHost;

            if (mdiHost != null)
            {
                mdiHost.Loaded += this.MainWindow_Loaded;
            }
        }

        /// <summary>
        /// Unsubscribes from the Loaded event of the standard MDI host.
        /// </summary>
        private void UnsubscribeHostLoaded()
        {
            // Before the first layout pass there is no primary dock host, so the host declared in
            // XAML is used instead.
            StandardMdiHost mdiHost = this.dockSite.PrimaryDockHost == null
                ? this.Host
                : this.dockSite?.PrimaryDockHost?.MdiHost as StandardMdiHost;

            if (mdiHost != null)
            {
                mdiHost.Loaded -= this.MainWindow_Loaded;
            }
        }
    }
}

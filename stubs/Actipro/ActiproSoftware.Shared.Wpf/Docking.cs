// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Hosts document windows in a DockSite whose Workspace content is the MDI host: a canvas-based
    /// StandardMdiHost that places each window at its StandardMdiBounds, or a TabbedMdiHost while
    /// MdiKind is Tabbed, both fed from the same DocumentWindows collection. Activating a window
    /// raises it to the top and selects its tab, firing WindowDeactivated and then WindowActivated.
    /// Close raises WindowsClosing first, and removing the active window activates the last one
    /// left.
    /// </summary>
    public enum MdiKind
    {
        Standard,
        Tabbed,
    }

    /// <summary>
    /// Holds a Workspace whose content is the MDI host: the StandardMdiHost given in XAML, or a
    /// TabbedMdiHost while MdiKind is Tabbed. The host shows DocumentWindows.
    /// </summary>
    public class DockSite : ContentControl
    {
        private MdiKind mdiKind;
        private StandardMdiHost standardHost;
        private TabbedMdiHost tabbedHost;

        public DockSite()
        {
            PrimaryDockHost = new DockHost(this);
            ContextMenu = new ContextMenu();
        }

        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;

        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        public event EventHandler<DockingWindowEventArgs> WindowDeactivated;

        /// <summary>Raised before the site's context menu opens, with the menu emptied.</summary>
        public event EventHandler<DockingMenuEventArgs> MenuOpening;

        public ObservableCollection<DocumentWindow> DocumentWindows { get; } = new ObservableCollection<DocumentWindow>();

        public DockingWindow ActiveWindow { get; private set; }

        public DockHost PrimaryDockHost { get; }

        /// <summary>
        /// Only stored: nothing in this stub reads it, unlike Actipro, where it decides whether
        /// tool windows can dock.
        /// </summary>
        public bool CanToolWindowsDock { get; set; } = true;

        public MdiKind MdiKind
        {
            get => mdiKind;
            set
            {
                mdiKind = value;
                AttachHost();
            }
        }

        internal FrameworkElement MdiHost => mdiKind == MdiKind.Tabbed ? (FrameworkElement)tabbedHost : standardHost;

        internal void Activate(DockingWindow window)
        {
            DockingWindow old = ActiveWindow;
            if (ReferenceEquals(old, window))
                return;
            ActiveWindow = window;
            if (old != null)
                WindowDeactivated?.Invoke(this, new DockingWindowEventArgs(old));
            if (window != null)
            {
                Panel.SetZIndex(window, DocumentWindows.Count);
                foreach (DocumentWindow other in DocumentWindows)
                {
                    if (other != window)
                        Panel.SetZIndex(other, 0);
                }

                if (tabbedHost != null)
                    tabbedHost.Container.SelectedItem = window;
                WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
            }
        }

        internal bool Close(DockingWindow window)
        {
            var args = new DockingWindowsEventArgs(new[] { window });
            WindowsClosing?.Invoke(this, args);
            if (args.Cancel)
                return false;
            Remove(window);
            return true;
        }

        internal void Remove(DockingWindow window)
        {
            DocumentWindows.Remove(window as DocumentWindow);
            if (ReferenceEquals(ActiveWindow, window))
                Activate(DocumentWindows.Count > 0 ? DocumentWindows[DocumentWindows.Count - 1] : null);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            AttachHost();
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            ContextMenu.Items.Clear();
            MenuOpening?.Invoke(this, new DockingMenuEventArgs(ContextMenu));
            base.OnContextMenuOpening(e);
        }

        private void AttachHost()
        {
            if (!(Content is Workspace workspace))
                return;
            if (standardHost == null)
                standardHost = workspace.Content as StandardMdiHost ?? new StandardMdiHost();
            if (mdiKind == MdiKind.Tabbed)
            {
                tabbedHost = tabbedHost ?? new TabbedMdiHost();
                standardHost.ItemsSource = null;
                tabbedHost.Container.ItemsSource = DocumentWindows;
                tabbedHost.Container.SelectedItem = ActiveWindow;
                workspace.Content = tabbedHost;
            }
            else
            {
                if (tabbedHost != null)
                    tabbedHost.Container.ItemsSource = null;
                standardHost.ItemsSource = DocumentWindows;
                workspace.Content = standardHost;
            }

            foreach (DocumentWindow window in DocumentWindows)
                window.ApplyBounds();
        }
    }

    public class DockHost
    {
        private readonly DockSite site;

        internal DockHost(DockSite site) => this.site = site;

        public FrameworkElement MdiHost => site.MdiHost;
    }

    public class Workspace : ContentControl
    {
    }

    /// <summary>Places the document windows on a canvas at their StandardMdiBounds.</summary>
    public class StandardMdiHost : ItemsControl
    {
        public StandardMdiHost()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
            ClipToBounds = true;
        }

        public void Cascade()
        {
            int i = 0;
            foreach (DocumentWindow window in Windows())
            {
                window.StandardMdiBounds = new Rect(i * 24, i * 24, Math.Max(ActualWidth * 0.6, 100), Math.Max(ActualHeight * 0.6, 100));
                i++;
            }
        }

        /// <summary>Windows one below the other, each as wide as the host.</summary>
        public void TileHorizontally() => Tile(false);

        /// <summary>Windows side by side, each as high as the host.</summary>
        public void TileVertically() => Tile(true);

        private void Tile(bool sideBySide)
        {
            List<DocumentWindow> windows = Windows();
            for (int i = 0; i < windows.Count; i++)
            {
                double w = sideBySide ? ActualWidth / windows.Count : ActualWidth;
                double h = sideBySide ? ActualHeight : ActualHeight / windows.Count;
                windows[i].StandardMdiBounds = sideBySide ? new Rect(i * w, 0, w, h) : new Rect(0, i * h, w, h);
            }
        }

        private List<DocumentWindow> Windows()
        {
            var windows = new List<DocumentWindow>();
            foreach (object item in Items)
            {
                if (item is DocumentWindow window)
                    windows.Add(window);
            }

            return windows;
        }
    }

    /// <summary>Shows the document windows as tabs; its Child is the TabbedMdiContainer.</summary>
    public class TabbedMdiHost : Decorator
    {
        public TabbedMdiHost() => Child = Container = new TabbedMdiContainer();

        /// <summary>
        /// Only stored: tabs get no close buttons in this stub, unlike Actipro, where this property
        /// shows them.
        /// </summary>
        public bool HasTabCloseButtons { get; set; }

        internal TabbedMdiContainer Container { get; }
    }

    public class TabbedMdiContainer : TabControl
    {
        public TabbedMdiContainer() => DisplayMemberPath = nameof(DockingWindow.Title);

        public Style TabControlStyle
        {
            get => Style;
            set => Style = value;
        }
    }

    public class SplitContainer : StackPanel
    {
    }

    /// <summary>A window of a DockSite: its content under a title bar (Themes/Generic.xaml).</summary>
    public class DockingWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(DockingWindow));

        static DockingWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockingWindow), new FrameworkPropertyMetadata(typeof(DockingWindow)));
        }

        internal DockSite Site { get; set; }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public Guid UniqueId { get; } = Guid.NewGuid();

        public bool IsSelected { get; set; }

        public object TabToolTip { get; set; }

        /// <summary>
        /// Only stored: tabs are not tinted in this stub, unlike Actipro, which tints the window's
        /// tab with this color.
        /// </summary>
        public Color TabTintColor { get; set; }

        public void Activate(bool focus = true)
        {
            IsSelected = true;
            Site?.Activate(this);
            if (focus)
                Focus();
        }

        /// <summary>Closes the window unless a WindowsClosing handler cancels.</summary>
        public void Close() => Site?.Close(this);

        /// <summary>Removes the window without raising WindowsClosing.</summary>
        public void Destroy() => Site?.Remove(this);

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            Activate(false);
        }
    }

    public class DocumentWindow : DockingWindow
    {
        private Rect standardMdiBounds;

        public DocumentWindow()
        {
        }

        public DocumentWindow(DockSite dockSite)
        {
            Site = dockSite;
            StandardMdiBounds = new Rect(dockSite.DocumentWindows.Count % 10 * 24, dockSite.DocumentWindows.Count % 10 * 24, 400, 300);
            dockSite.DocumentWindows.Add(this);
        }

        /// <summary>
        /// The imageSource argument is ignored in this stub, unlike Actipro, where it becomes the
        /// window's image on its title and tab.
        /// </summary>
        public DocumentWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content) : this(dockSite)
        {
            Name = name;
            Title = title;
            Content = content;
        }

        /// <summary>Position and size of the window while the site shows standard MDI.</summary>
        public Rect StandardMdiBounds
        {
            get => standardMdiBounds;
            set
            {
                standardMdiBounds = value;
                ApplyBounds();
            }
        }

        /// <summary>Sizes the window to its bounds in standard MDI; tabs size it to the tab.</summary>
        internal void ApplyBounds()
        {
            Canvas.SetLeft(this, standardMdiBounds.Left);
            Canvas.SetTop(this, standardMdiBounds.Top);
            if (Site != null && Site.MdiKind == MdiKind.Tabbed)
            {
                ClearValue(WidthProperty);
                ClearValue(HeightProperty);
                return;
            }

            Width = standardMdiBounds.Width;
            Height = standardMdiBounds.Height;
        }
    }

    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window) => Window = window;

        public DockingWindow Window { get; }
    }

    public class DockingWindowsEventArgs : CancelEventArgs
    {
        public DockingWindowsEventArgs(IList<DockingWindow> windows) => Windows = windows;

        public IList<DockingWindow> Windows { get; }
    }

    public class DockingMenuEventArgs : EventArgs
    {
        public DockingMenuEventArgs(ContextMenu menu) => Menu = menu;

        public ContextMenu Menu { get; }
    }
}

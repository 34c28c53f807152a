/*
 * User control that hosts one graph window and implements the shell's IView contract. It keeps the
 * injected server, which GraphHostManager uses through getServer to list, read and identify drive
 * files. It sets its front-page and print button labels at construction and again on each language
 * change. The shell-facing properties are filled in by the host: WindowId and the Dispose delegate
 * are set by GraphHostModule.StartUp when a saved window is restored.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Windows.Controls;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using Dravevio.DriveUser.GraphHost.Window.ViewModels;
using IView = Core.Lib.Interface.IView;
using Core.Lib.Localization;
using System.Windows;
using System.Printing;
using ActiproSoftware.Windows.Controls.Navigation;
using System.Windows.Xps.Serialization;
using System.Windows.Xps;
using Core.Lib.BaseClass;
using Core.Utils;

namespace Dravevio.DriveUser.GraphHost.Window.Views
{
  public partial class GraphHostWindowView : UserControl, IView, IWindowIdProvider
  {
        /// <summary>
        /// Stays Guid.Empty until a restore assigns the saved window id.
        /// </summary>
        public Guid WindowId { get; set; } = Guid.Empty;
       public event EventHandler<ContentActiveEventArgs> ActivityChanged;

      private LocalizationProvider loc;
      private IServer _server;
      private bool _hasFocus;

       public GraphHostWindowView(IEventAggregator eventAggregator, IServer server)
       {
            this.InitializeComponent();
            this.ModuleName = "Graphical Host Window";
            this.IsActive = true;
            this._server = server;
            this.loc = InstanceContainer.Localization;
            // Labels are set once before subscribing, so they are correct even if the language
            // never changes.
            this.updateLang();
            this.loc.LanguageChanging += LanguageChanging;
       }

        private void LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            updateLang();
        }

        private void updateLang()
        {
            this.btnFrontPage.Content = this.loc.GetTranslation("/GraphicalHost/DiagramsFrontPage");
            this.btnPrint.Content = this.loc.GetTranslation("/GraphicalHost/Print");
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        /// <summary>
        /// GraphHostManager.GetWindowItem calls this for DirList, ReadFile and GetDrive on the
        /// window's drive.
        /// </summary>
        public IServer getServer()
        {
            return this._server;
        }

        public LocalizationProvider getLocalisation()
        {
            return this.loc;
        }

        /// <summary>
        /// Assigned by GraphHostModule.StartUp to stamp the cache item when a restored window goes
        /// away.
        /// </summary>
        public Func<object> Dispose { get; set; }

      public bool HasFocus {
        get {
          return _hasFocus;
        }
        set {
          _hasFocus = value;
        }
      }

      public bool IsActive { get; set; }

        public string ModuleName { get; set; }

        public Func<object> ReconnectDataSource { get; set; }
    }
}

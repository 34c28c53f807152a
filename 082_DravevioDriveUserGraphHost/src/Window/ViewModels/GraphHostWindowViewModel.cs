/*
 * Backs a graph-host window by loading a content package through the injected navigation service
 * and mirroring the service's selected item and content into bindable properties. It also exposes
 * navigate and print commands. The constructor subscribes to the service's selection-changed
 * event, so selection changes the service reports reach SelectedItem and ContentFileObject through
 * that handler. LoadNavigationService fills the initial content. SerializedState packs the
 * window's identity, source and drive values into a serialized GraphHostWindowState.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dravevio.DriveUser.GraphHost.Core.Entities;
using Dravevio.DriveUser.GraphHost.Core.Services;
using Dravevio.DriveUser.GraphHost.Window.Views;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Controls;

namespace Dravevio.DriveUser.GraphHost.Window.ViewModels
{
    public class GraphHostWindowViewModel : ViewModelBase<GraphHostWindowView>, IGraphHostDataContext
    {
        private readonly INavigationService navigationService;

        /// <summary>
        /// Whatever the service reports as selected content goes here, and Print treats it as a
        /// UserControl to snapshot.
        /// </summary>
        private object contentFileObject;

        private string driveName;

        private Guid mainContentFileId;

        private DelegateCommand<object> navigationCommand;

        private DelegateCommand<object> printCommand;

        private INavigationItem selectedItem;

        private IDriveParameterSource source;

        private GraphHostWindowState.SourceType sourceFrom;

        private Guid windowGuid;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphHostWindowViewModel" /> class.
        /// </summary>
        /// <param name="view">The view.</param>
        public GraphHostWindowViewModel(GraphHostWindowView view, INavigationService navigationService)
            : base(view)
        {
            this.navigationService = navigationService;

            // Subscribing here ties the view model to the service for its whole lifetime, so
            // service-side selection changes update this window.
            this.navigationService.SelectedNavigationChanged += NavigationServiceSelectedNavigationChanged;

            // CanNavigate and CanPrint both return true, so both commands are always enabled.
            NavigationCommand = new DelegateCommand<object>(
                Navigate,
                CanNavigate);

            PrintCommand = new DelegateCommand<object>(
                Print,
                CanPrint);
        }

        public object ContentFileObject
        {
            get
            {
                return contentFileObject;
            }
            set
            {
                contentFileObject = value;
                FirePropertyChanged(nameof(ContentFileObject));
            }
        }

        public IDriveParameterSource DataSource
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                FirePropertyChanged(nameof(DataSource));
            }
        }

        /// <summary>
        /// DriveChannel and DriveNode raise no change notification, and in this class only
        /// SerializedState reads them.
        /// </summary>
        public int DriveChannel { get; set; }

        public string DriveName
        {
            get
            {
                return driveName;
            }
            set
            {
                driveName = value;
                FirePropertyChanged(nameof(DriveName));
            }
        }

        public int DriveNode { get; set; }

        public Guid MainContentFileId
        {
            get
            {
                return mainContentFileId;
            }
            set
            {
                mainContentFileId = value;
                FirePropertyChanged(nameof(MainContentFileId));
            }
        }

        public ICommand NavigationCommand
        {
            get
            {
                return navigationCommand;
            }
            set
            {
                // The as cast turns any assigned command that is not a DelegateCommand<object>
                // into null rather than throwing.
                navigationCommand = value as DelegateCommand<object>;
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return printCommand;
            }
            set
            {
                printCommand = value as DelegateCommand<object>;
            }
        }

        public INavigationItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                FirePropertyChanged(nameof(SelectedItem));
            }
        }

        public string SerializedState
        {
            get
            {
                // The getter reads SelectedItem.ItemId directly, so SelectedItem must be set
                // before it is used. The drive channel and node are stored alongside the notified
                // properties.
                return ClassSerializer.Serialize(
                    new GraphHostWindowState
                    {
                        SelectedItemId = SelectedItem.ItemId,
                        WindowId = WindowGuid,
                        SourceFrom = SourceFrom,
                        DriveName = DriveName,
                        DriveChannel = DriveChannel,
                        DriveNode = DriveNode
                    });
            }
        }

        public GraphHostWindowState.SourceType SourceFrom
        {
            get
            {
                return sourceFrom;
            }
            set
            {
                sourceFrom = value;
                FirePropertyChanged(nameof(SourceFrom));
            }
        }

        public Guid WindowGuid
        {
            get
            {
                return windowGuid;
            }
            set
            {
                windowGuid = value;
                FirePropertyChanged(nameof(WindowGuid));
            }
        }

        public void LoadNavigationService(string contentPackagePath)
        {
            // The package must be loaded first, because only then do MainContentFileId and
            // SelectedContent reflect it. The zoom at the end fits the freshly assigned content.
            navigationService.LoadNavigationFromFileSystem(contentPackagePath);
            MainContentFileId = navigationService.MainContentFileId;
            ContentFileObject = navigationService.SelectedContent;
            
            View.zcc.ZoomToFit();
        }



        #region private methods

        private bool CanNavigate(object parameter)
        {
            return true;
        }

        private bool CanPrint(object parameter)
        {
            return true;
        }

        private void Navigate(object parameter)
        {
            // A null parameter is logged as a warning and ignored, so no navigation happens.
            if (parameter == null)
            {
                Logger.Instance.Warn("GraphHost", typeof(GraphHostWindowViewModel), string.Format("Navigate parameter was null"));
                return;
            }
            Logger.Instance.Info("GraphHost", typeof(GraphHostWindowViewModel), string.Format("Navigating to Guid ={0}", parameter.ToString()));
            try
            {
                // The target Guid is parsed from the parameter's string form. Text that is not a
                // valid Guid, such as abc, throws FormatException before NavigateTo is called, and
                // the handler below only logs it. Exceptions of other types are not caught here.
                navigationService.NavigateTo(new Guid(parameter.ToString()));
            }
            catch (FormatException e)
            {
                Logger.Instance.Error("GraphHost", typeof(GraphHostWindowViewModel), string.Format("Cannot create guid from {0}. Exception = {1}.", parameter.ToString(), e));

            }
        }

        private void NavigationServiceSelectedNavigationChanged(object sender, EventArgs e)
        {
            // The reference comparison skips the update when this view model already shows the
            // service's item, which avoids repeated notifications and a second zoom.
            if (SelectedItem == navigationService.SelectedItem)
            {
                return;
            }

            Logger.Instance.Info("GraphHost", typeof(GraphHostWindowViewModel), string.Format("Selected Navigation item changed."));
            SelectedItem = navigationService.SelectedItem;
            ContentFileObject = navigationService.SelectedContent;

            View.zcc.ZoomToFit(true);
        }

        private void Print(object parameter)
        {
            var dlg = new System.Windows.Controls.PrintDialog();
            // ShowDialog returns a nullable bool, so a cancelled or closed dialog, false or null,
            // prints nothing.
            if (dlg.ShowDialog() == true)
            {
                var template = new PrintTemplate();
                // InitializeComponent runs only when the template has not already initialized
                // itself.
                if (!template.IsInitialized)
                {
                    template.InitializeComponent();
                }

                template.LblDriveName.Text = DriveName;
                template.LblGraphName.Text = selectedItem?.ItemDescription;
                // The print date uses DateTime.Now formatted with the current culture.
                template.LblDateOfPrint.Content = DateTime.Now.ToString();

                try
                {
                    // If the content is not a UserControl, control is null and the next line
                    // throws. The catch below logs that as a warning, and nothing is printed.
                    var control = contentFileObject as UserControl;

                    var vb = new Rectangle();
                    vb.BeginInit();
                    vb.Width = control.Width;
                    vb.Height = control.Height;
                    // A rectangle filled with a VisualBrush of the control reproduces its
                    // appearance at the control's own Width and Height, without taking the control
                    // out of its current parent.
                    vb.Fill = new VisualBrush(control);
                    vb.EndInit();

                    template.ContentBox.Child = vb;
                    // Width takes the printable height and Height takes the printable width,
                    // matching the landscape orientation set on the ticket below. For example, an
                    // area 800 wide and 1100 high gives a template 1100 wide and 800 high.
                    template.Width = dlg.PrintableAreaHeight;
                    template.Height = dlg.PrintableAreaWidth;
                    // The template is not hosted in a window, so Measure and Arrange must run here
                    // to lay it out before PrintVisual renders it.
                    template.Measure(new System.Windows.Size(dlg.PrintableAreaHeight, dlg.PrintableAreaWidth));
                    template.Arrange(new System.Windows.Rect(0, 0, dlg.PrintableAreaHeight, dlg.PrintableAreaWidth));
                    dlg.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;

                    // The print job is named after the selected item's content file. Any failure
                    // in this block, including a null SelectedItem, is logged and stops the print.
                    dlg.PrintVisual(template, SelectedItem.ContentFile.Name);
                }
                catch (Exception e)
                {
                    Logger.Instance.Warn("GraphHost", typeof(GraphHostWindowViewModel), e.ToString());
                    return;
                }
            }
        }

        #endregion
    }
}

/*
 * Sets up the Print and Print Preview menu commands and runs the print flow. A print finds its
 * printable object either in the args passed to LaunchPrint or from the window manager, may ask
 * the user to confirm first, publishes a usage analytics event and then opens a modal PrintWindow.
 * Print preview instead takes the first active view of the "MainRegion" region and shows that
 * view's DataContext. The _printingInvokeArgs field is shared state: LaunchPrint sets it, the
 * content lookup and Formatting read it, and PrintDialog clears it after each run.
 */
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Core.Lib.UserControls.MessageWindowServices;
using Printing.View;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Printing.ViewModel
{
    public class PrintingModuleViewModel
    {
        private readonly IDispatcherProxy _dispatcherProxy;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private readonly IMenuBar _menuBar;
        private readonly IMessageWindowService _messageWindowService;

        private readonly RegionManager _regionManager;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        private readonly IWindowManager _windowManager;

        private DelegateCommand<object> _printCommand;
        private DelegateCommand<object> _printPreviewCommand;
        /// <summary>
        /// Holds the args for one PrintDialog run only. Null means the printable and the title come
        /// from the window manager; the finally block in PrintDialog resets it to null.
        /// </summary>
        private PrintingInvokeArgs _printingInvokeArgs;
        private string _moduleName;

        public PrintingModuleViewModel(
            IMenuBar menuBar,
            IWindowManager windowManager,
            RegionManager regionManager,
            ICustomLogger logger,
            IUsageAnalyticsCollector usageAnalyticsCollector,
            IDispatcherProxy dispatcherProxy,
            ILocalizationProvider localizationProvider,
            IMessageWindowService messageWindowService)
        {
           _localizationProvider = localizationProvider;
            _regionManager = regionManager;
            _dispatcherProxy = dispatcherProxy;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _messageWindowService = messageWindowService;
            _menuBar = menuBar;
            _logger = logger;
            _windowManager = windowManager;
        }


        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        /// <summary>
        /// ModuleName must be set before this call, because both menu entries are registered under
        /// it. Ctrl+P is bound only to Print; Print Preview is added with no shortcut.
        /// </summary>
        public void Initialize()
        {
            _printCommand = new DelegateCommand<object>(DoPrintCommand) { IsActive = true };
            _printPreviewCommand = new DelegateCommand<object>(DoPrintPreviewCommand) { IsActive = true };
            string localizedMenu = Properties.Resources.printMenuPointText;
            InputBinding shortcut = new InputBinding(_printCommand, new KeyGesture(Key.P, ModifierKeys.Control));
            _menuBar.Add(ModuleName, localizedMenu, _printCommand, shortcut, MenubarCategory.Edit, Helpers.MainWindow, Properties.Resources.MB_Edit);
            localizedMenu = Properties.Resources.printPreviewMenuPointText;
            _menuBar.Add(ModuleName, localizedMenu, _printPreviewCommand, null, MenubarCategory.Edit, Helpers.MainWindow, Properties.Resources.MB_EditPreview);
            
        }

		/// <summary>
		/// Both branches open the dialog on the main window. Non-null args are stored first so that
		/// GetPrintableModuleContentToPrint and Formatting use them during that call.
		/// </summary>
		public void LaunchPrint(PrintingInvokeArgs args)
		{
			//No print with module specific args : show chosen element
			if (args == null)
            {
                PrintDialog(Helpers.MainWindow);
            }
            else
            {
                _printingInvokeArgs = args;
                PrintDialog(Helpers.MainWindow);
            }
		}



		#region Command methods

		/// <summary>
		/// The command parameter is taken as the owner window. If it is not a Window, the cast
		/// gives null and ShowPrintWindow falls back to the main window. The command handler
		/// returns right after starting the worker, and the dialog opens later through the
		/// dispatcher.
		/// </summary>
		private void DoPrintCommand(object obj)
        {
            var worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            DoWorkEventHandler doWorkEventHandler = null;
            RunWorkerCompletedEventHandler workerCompleted = null;
            doWorkEventHandler = (s, args) =>
            {
                // The handler removes itself, so the worker keeps no reference to this closure.
                worker.DoWork -= doWorkEventHandler;
                
                // PrintDialog creates and shows WPF windows, so it is sent through the dispatcher
                // proxy instead of running on the worker thread.
                _dispatcherProxy.Invoke(() =>
                {
                    PrintDialog(obj as Window);
                }, System.Windows.Threading.DispatcherPriority.Send);
            };

            worker.DoWork += doWorkEventHandler;
                                      
            workerCompleted = (s, args) =>
            {
                // Once the work is done, the completion handler unhooks itself and disposes the
                // worker.
                worker.RunWorkerCompleted -= workerCompleted;

                worker.Dispose();
                worker = null;
            };

            worker.RunWorkerCompleted += workerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Preview does not use invoke args or the window manager, and it has no confirmation,
        /// analytics or Formatting step. Only the active view in MainRegion is considered.
        /// </summary>
        private void DoPrintPreviewCommand(object o)
        {
            var window = o as Window;

            Control foundControl = GetVisibleReport();

            if (foundControl == null)
                return;

            // An ActualHeight of zero counts as a report that is not shown, and the user gets an
            // info dialog.
            if (foundControl.ActualHeight == 0d)
            {
                _messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(_localizationProvider.GetTranslation(Properties.Resources.PrintReportNotVisible), _localizationProvider.GetTranslation(Properties.Resources.PrintMoudleCantBeDetermined), new Guid(Properties.Resources.ReportNotVisibleId)), parent: window);
                return;
            }

            // The view's DataContext must implement IPrintable; if it does not, an info dialog is
            // shown and nothing is previewed.
            if (!(foundControl.DataContext is IPrintable module))
            {                
                _messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(_localizationProvider.GetTranslation(Properties.Resources.PrintModuleCouldNotBeChosen), _localizationProvider.GetTranslation(Properties.Resources.PrintMoudleCantBeDetermined), new Guid(Properties.Resources.ModuleCouldNotBeChosenId)), parent: window);
                return;
            }

            var printVm = new PrintDialogVm();
            printVm.PrintableModule = module;

            ShowPrintWindow(_localizationProvider.GetTranslation(Properties.Resources.PrintPreviewTitle), printVm, window, null);
        }

        /// <summary>
        /// Returns null when the region is missing, has no active views, or its first view is not a
        /// Control. SingleOrDefault throws if more than one region is named MainRegion.
        /// </summary>
        private Control GetVisibleReport()
        {
            Control foundControl = null;

            var region = _regionManager.Regions.SingleOrDefault(x => x.Name == "MainRegion");
            if (region != null)
            {
                var views = region.ActiveViews;
                foundControl = views?.FirstOrDefault() as Control;
            }

            return foundControl;
        }

        #endregion

        #region Private Helpers
        /// <summary>
        /// The one object found is cast to three interfaces, and a failed cast leaves that slot
        /// null. With invoke args, Printable is cast to IPrintable first. So an object that
        /// implements only IPrintableContentSelection gives null in all three slots.
        /// </summary>
        private (IPrintable printableModule, IPrintableContentSelection selectionData, IPrintableUserParameters userParamData, string title) GetPrintableModuleContentToPrint()
        {
            var title = string.Empty;
            object foundModuleSelectionControl;

            if (_printingInvokeArgs == null)
            {
                foundModuleSelectionControl = _windowManager.GetPrintables();
                title = _windowManager.ActiveWindowTitle;
            }
            else
            {
                foundModuleSelectionControl = _printingInvokeArgs.Printable as IPrintable;
                title = _printingInvokeArgs.PrintWindowTitle;
            }

            return (foundModuleSelectionControl as IPrintable, foundModuleSelectionControl as IPrintableContentSelection, foundModuleSelectionControl as IPrintableUserParameters, title);
        }

        /// <summary>
        /// Any exception is logged and swallowed. The finally block also runs on the early returns,
        /// so the args are always cleared.
        /// </summary>
        private void PrintDialog(Window window)
        {
            (IPrintable printableModule, IPrintableContentSelection selectionData, IPrintableUserParameters userParamData, string title) printableContent = default;
            IPrintable moduleToPrint = null;
            try
            {
                printableContent = GetPrintableModuleContentToPrint();
                moduleToPrint = printableContent.printableModule;
                
                // With nothing to print, an info dialog is shown and the method returns; the
                // finally block still runs.
                if (moduleToPrint == null)
                {
                    _messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(_localizationProvider.GetTranslation(Properties.Resources.PrintTitle), _localizationProvider.GetTranslation(Properties.Resources.PrintMoudleCantBeDetermined), new Guid(Properties.Resources.CantBeDeterminedId)), parent: window);
                    return;
                }

                // If the user declines the pre-print notice, the method returns without sending
                // analytics or opening a window.
                if (!ConfirmPrePrintNotification(printableContent.selectionData))
                    return;

                //send metrics
                _usageAnalyticsCollector.PublishEventData(AnalyticsEventName.Print, _usageAnalyticsCollector.PropertiesFactory.GetNameProperty(printableContent.title), null);
                
                var printVm = new PrintDialogVm();
                printVm.PrintableModule = moduleToPrint;
                printVm.PrintableUserParameters = printableContent.userParamData;

                // This callback runs after the DataContext is set and before RefreshView and
                // ShowDialog, so the hidden controls and the content selection are in place before
                // the window is shown.
                ShowPrintWindow(printableContent.title, printVm, window, (pd) =>
                {
                    Formatting(pd);
                    InitializeView(pd, printableContent.selectionData);
                });

                // ShowDialog blocks until the window closes, so the view model's reference to the
                // module is dropped only after printing finishes.
                printVm.PrintableModule = null;
            }
            catch (Exception ex)
            {
                _logger.Error("Finding the module to print failed." + ex.ToString());
            }
            finally
            {
                // The module is disposed only when the invoke args ask for it. Modules found
                // through the window manager are never disposed here.
                if (_printingInvokeArgs?.DisposeAfterPrint == true)
                {
                    if (moduleToPrint is IDisposable disposable)
                        disposable.Dispose();
                }
                _printingInvokeArgs = null;
            }
        }

        /// <summary>
        /// Returns true, meaning go ahead with printing, unless the selection data exists, has a
        /// content selection and has a pre-print notification. Only then does the answer to the
        /// message decide. Example: HasContentSelection false with HasPrePrintNotification true
        /// prints without asking.
        /// </summary>
        private static bool ConfirmPrePrintNotification(IPrintableContentSelection selectionData)
        {
            if (selectionData == null || !selectionData.HasContentSelection || !selectionData.HasPrePrintNotification)
                return true;

            return selectionData.ShowPreNotificationMessage();
        }

        /// <summary>
        /// Order matters here: the DataContext is set, then the pre-initialization callback runs,
        /// then the view is refreshed, titled and owned. The owner window is activated and the
        /// window is shown modally. A null window falls back to the main window.
        /// </summary>
        private static void ShowPrintWindow(string windowTitle, PrintDialogVm printVm, Window window, Action<PrintWindow> preInitialization = null)
        {
            PrintWindow print = new PrintWindow { DataContext = printVm };
            preInitialization?.Invoke(print);
            var currentWindow = window ?? Helpers.MainWindow;
            print.RefreshView();
            print.Title = windowTitle;
            print.Owner = currentWindow;
            currentWindow.Activate();
            print.ShowDialog();
        }

        /// <summary>
        /// Has an effect only when LaunchPrint supplied args. Hidden keeps the layout space of the
        /// template and comment controls.
        /// </summary>
        private void Formatting(PrintWindow o)
        {
            if (_printingInvokeArgs != null)
            {
                if (_printingInvokeArgs.HideTemplateSelection)
                {
                    o.cmbTemplates.Visibility = System.Windows.Visibility.Hidden;
                    o.lblPrintTemplate.Visibility = System.Windows.Visibility.Hidden;
                }
                if (_printingInvokeArgs.HideFreeComment)
                {
                    o.textBox1.Visibility = System.Windows.Visibility.Hidden;
                    o.lblCustomNote.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Does nothing for null selection data. The progress control is set whether or not
        /// HasContentSelection is true.
        /// </summary>
        private static void InitializeView(PrintWindow view, IPrintableContentSelection printableModule)
        {
            var printableContentSelectionData = printableModule;

            if (printableContentSelectionData == null)
                return;

            if (printableContentSelectionData.HasContentSelection)
            {
                view.SetPrintContentSelection(printableContentSelectionData.GetPrintContentSelection());
            }

            view.SetPrintProgressControl(printableContentSelectionData.GetPrintProgressControl());
        }

        #endregion
    }
}

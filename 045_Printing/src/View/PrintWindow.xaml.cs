/*
 * Runs a print dialog window: it lists the installed printers, preselects the default print queue,
 * and passes printer, settings, refresh, print and zoom actions to a PrintDialogVm taken from
 * DataContext. Each action that changes the printed content clears IsDataLoaded and then calls
 * RefreshView. RefreshView disables the controls, asks the view model to load its data, and starts
 * a BackgroundWorker that polls IsDataLoaded before it calls RefreshVisuals and re-enables the
 * controls. Callers place a content selection control and a progress control into controlGrid
 * through the two public setters.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using System.Drawing.Printing;
using System.ComponentModel;
using Printing.ViewModel;
using System.Windows.Threading;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using Core.Utils;

namespace Printing.View
{
    /// <summary>
    /// Interaction logic for PrintWindow.xaml
    /// </summary>
    public partial class PrintWindow : Window
    {
        public PrintWindow()
        {
            InitializeComponent();
            // The progress indicator stays visible from construction until a RefreshView
            // completion hides it.
            previewProgress.Visibility = Visibility.Visible;

            // Combo box items are plain printer name strings, so later lookups compare each item's
            // ToString() with a printer name.
            foreach (string s in PrinterSettings.InstalledPrinters)
            {
                cmbPrinters.Items.Add(s);
            }
            // The default queue is only needed for its name and is disposed once the matching loop
            // ends.
            using (PrintQueue printQueue = LocalPrintServer.GetDefaultPrintQueue())
            {
                string defaultPrinterName = String.Empty;
                for (int i = 0; i < cmbPrinters.Items.Count; i++)
                {

                    if (cmbPrinters != null)
                    {
                        defaultPrinterName = cmbPrinters.Items[i].ToString();
                    }
                    else
                        defaultPrinterName = String.Empty;
                    // Taken together with the inner check, only a non-empty item equal to the
                    // queue name is selected, and empty items are skipped. If nothing matches,
                    // SelectedIndex stays -1.
                    if (defaultPrinterName == printQueue.Name || String.IsNullOrEmpty(defaultPrinterName))
                    {
                        if (!String.IsNullOrEmpty(defaultPrinterName))
                        {
                            // Setting SelectedIndex raises cmbPrinters_SelectionChanged, which
                            // returns at once unless DataContext is already a PrintDialogVm.
                            cmbPrinters.SelectedIndex = i;
                            break;
                        }

                    }
                }
            }

            SetTranslations();
        }

        private void SetTranslations()
        {
            btnPrintSettings.Content = FactoryInstanceContainer.Localization.GetTranslation("print-settings");
            btnContentRefresh.Content = FactoryInstanceContainer.Localization.GetTranslation("update-content-preview");
            lblCustomNote.Content = FactoryInstanceContainer.Localization.GetTranslation("note-text");
            btnPrint.Content = FactoryInstanceContainer.Localization.GetTranslation("print");
            lblPrintTemplate.Content = FactoryInstanceContainer.Localization.GetTranslation("print-template");
        }

        public void RefreshView()
        {
            // Does nothing when DataContext is not a PrintDialogVm.
            PrintDialogVm printDialogVm = this.DataContext as PrintDialogVm;

            if (printDialogVm != null)
            {
                this.previewProgress.Visibility = Visibility.Visible;
                this.SetControlsEnabled(false);

                // The cursor is captured here so the completion handler restores the cursor the
                // window had before loading started.
                Cursor prevCursor = this.Cursor;
                ThreadUtil.ExecuteInUiThread(() =>
                {
                    this.Cursor = Cursors.Wait;
                }, DispatcherPriority.Normal);
                ThreadUtil.ExecuteInUiThread(() =>
                {
                    try
                    {
                        printDialogVm.LoadPrintData();
                    }
                    finally
                    {
                        // Setting the flag in finally lets the polling worker end even when
                        // LoadPrintData throws; the exception itself is not caught here.
                        printDialogVm.IsDataLoaded = true;
                    }
                }, DispatcherPriority.Normal);

                // Counts the 200 ms polls so that the worker stops waiting after a fixed number of
                // them.
                var safeguard = 0u;
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += delegate (object s, DoWorkEventArgs args)
                {
                    // Polls a flag set elsewhere by the view model; the worker thread only waits
                    // here and does no loading itself; IsDataLoaded becomes true once LoadPrintData
                    // returns or throws.
                    while (!printDialogVm.IsDataLoaded)
                    {
                        Thread.Sleep(200);
                        safeguard++;
                        // 180000 polls of 200 ms each is 36,000 seconds, about ten hours. After
                        // that the worker returns, and the completion handler still runs with
                        // whatever data is loaded.
                        if (safeguard > 180000)
                        {
                            return;
                        }
                    }
                };

                // BackgroundWorker raises this event through the synchronization context captured
                // at RunWorkerAsync, which is the UI dispatcher when RefreshView is called from
                // the window's handlers.
                backgroundWorker.RunWorkerCompleted += delegate
                {
                    printDialogVm.RefreshVisuals();
                    this.SetControlsEnabled(true);
                    ThreadUtil.ExecuteInUiThread(() =>
                    {
                        this.Cursor = prevCursor;
                        this.previewProgress.Visibility = Visibility.Hidden;
                    }, DispatcherPriority.Normal);
                };
                backgroundWorker.RunWorkerAsync();
            }
        }

        public void SetPrintContentSelection(UserControl contentSelection)
        {
            // The content selection goes into column 0, row 1 of controlGrid.
            Grid.SetColumn(contentSelection, 0);
            Grid.SetRow(contentSelection, 1);
            this.controlGrid.Children.Add(contentSelection);
        }

        public void SetPrintProgressControl(UserControl progressControl)
        {
            // A null control is ignored. Otherwise the control is centred in column 1 across three
            // rows, on top of whatever already occupies those cells.
            if (progressControl != null)
            {
                Grid.SetColumn(progressControl, 1);
                Grid.SetRowSpan(progressControl, 3);
                progressControl.HorizontalAlignment = HorizontalAlignment.Center;
                progressControl.VerticalAlignment = VerticalAlignment.Center;
                progressControl.IsEnabled = true;
                this.controlGrid.Children.Add(progressControl);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {

            var dc = this.DataContext as PrintDialogVm;
            // The flag is cleared first so the worker waits for the new load instead of finishing
            // at once on the true value left by the previous load.
            if (dc != null) dc.IsDataLoaded = false;
            this.RefreshView();
            
        }

        private void btnDoPrint_Click(object sender, RoutedEventArgs e)
        {
            var dc = this.DataContext as PrintDialogVm;
            if (dc != null) dc.Print();
            
        }

        private void btnPrintSettings_Click(object sender, RoutedEventArgs e)
        {
            var dc = this.DataContext as PrintDialogVm;
            if (dc != null)
            {
                dc.ShowPrintSettings();
                // ShowPrintSettings can change PrinterName. When the name no longer matches the
                // combo box, the selection is moved. That raises SelectionChanged, which itself
                // changes the printer and refreshes, before the refresh below runs.
                if (dc.PrinterName != cmbPrinters.SelectedItem?.ToString())
                {
                    SelectCorrectPrinter(dc.PrinterName);
                }
                dc.IsDataLoaded = false;
                RefreshView();
            }
        }

        private void cmbPrinters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var dc = this.DataContext as PrintDialogVm;
                if (dc == null || !(sender is ComboBox))
                {
                    return;
                }
                string defaultPrinterName = String.Empty;

                // An index of -1 means no selection, so an empty name is passed to ChangePrinter.
                if (cmbPrinters.SelectedIndex != -1)
                {
                    defaultPrinterName = cmbPrinters.SelectedItem.ToString();
                }
                else
                {
                    defaultPrinterName = string.Empty;
                }
                dc.IsDataLoaded = false;
                dc.ChangePrinter(defaultPrinterName);
                RefreshView();
            }
            catch (Exception ex)
            {
                // Any exception from changing the printer or refreshing is logged with its message
                // only and not rethrown.
                Logger.Instance.Error("PrintWindow.cmbPrinters_SelectionChanged Exception: " + ex.Message);
            }
        }

        private void SelectCorrectPrinter(string o)
        {
            int i = 0;
            String defaultPrinterName = String.Empty;
            // A null or empty name leaves the selection as it is. A name that matches no item also
            // leaves it unchanged.
            if (String.IsNullOrEmpty(o))
            {
                return;
            }
            for (i = 0; i < cmbPrinters.Items.Count; i++)
            {
                if (cmbPrinters != null)
                {
                    defaultPrinterName = cmbPrinters.Items[i].ToString();
                }
                else
                    defaultPrinterName = String.Empty;

                // The selection rule is the same as in the constructor: only an exact, non-empty
                // name match changes SelectedIndex.
                if (defaultPrinterName == o || String.IsNullOrEmpty(defaultPrinterName))
                {
                    if (!String.IsNullOrEmpty(defaultPrinterName))
                    {
                        cmbPrinters.SelectedIndex = i;
                        break;
                    }
                }
            }

        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!(sender is Slider))
                return;
            double newValue = e.NewValue;
            PrintDialogVm dc = this.DataContext as PrintDialogVm;
            if (dc != null)
            {
                // The slider value is a percentage. For example, 150 gives a scale of 1.5 on both
                // axes, so the preview keeps its aspect ratio.
                dc.previewScaleX = newValue / 100.0;
                dc.previewScaleY = newValue / 100.0;
            }
            return;
        }

        private void btnZoomMinus_Click(object sender, RoutedEventArgs e)
        {

            Slider s = this.slider1;
            // Slider coerces Value to its Minimum and Maximum, so repeated clicks stop at the
            // ends. Each change raises slider1_ValueChanged, which updates the preview scale.
            s.Value = s.Value - s.SmallChange;
        }

        private void btnZoomPlus_Click(object sender, RoutedEventArgs e)
        {
            Slider s = this.slider1;
            s.Value = s.Value + s.SmallChange;
        }

        /// <summary>
        /// These controls are disabled while a load is pending and re-enabled only by the
        /// RefreshView completion handler.
        /// </summary>
        private void SetControlsEnabled(bool o)
        {
            this.cmbPrinters.IsEnabled = o;
            this.btnPrintSettings.IsEnabled = o;
            this.btnPrint.IsEnabled = o;
            this.btnContentRefresh.IsEnabled = o;
            this.cmbTemplates.IsEnabled = o;
            this.btnZoomPlus.IsEnabled = o;
            this.slider1.IsEnabled = o;
            this.btnZoomMinus.IsEnabled = o;
        }
    }
}

/*
 * Backs a print dialog by listing XML templates from a folder beside the executing assembly and
 * taking the first as the current template. It reads the printable area and printer name from a
 * WPF PrintDialog. LoadPrintData asks the IPrintable module to build page visuals from that area,
 * the template path and CustomData, and keeps them in a private list. RefreshVisuals then wraps
 * each visual in a PageSelectionVm for display, and Print sends only the selected ones through a
 * VisualPaginator. Changing TemplateFile only re-wraps the visuals already loaded, so
 * LoadPrintData must run before a new template's pages appear.
 */
using Core.Lib.Interface;
using Pagination;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Printing.ViewModel
{
    public class PrintDialogVm : DependencyObject
    {
        public const string TemplatePath = "PrintTemplates";

        #region Dependency Properties

        /// <summary>
        /// A reference-type default in metadata is one instance shared by every object, so the
        /// constructor assigns each instance its own collection here and for PageSelection.
        /// </summary>
        public static readonly DependencyProperty AvailableTemplatesProperty =
            DependencyProperty.Register("AvailableTemplates", typeof(ObservableCollection<string>),
                typeof(PrintDialogVm),
                new UIPropertyMetadata(new ObservableCollection<string>()));

        public static readonly DependencyProperty CustomDataProperty =
                    DependencyProperty.Register("CustomData", typeof(string),
                    typeof(PrintDialogVm),
                    new UIPropertyMetadata("", CustomDataChanged));

        public static readonly DependencyProperty PageSelectionProperty =
            DependencyProperty.Register("PageSelection",
                typeof(ObservableCollection<PageSelectionVm>),
                typeof(PrintDialogVm),
                new UIPropertyMetadata(new ObservableCollection<PageSelectionVm>()));

        /// <summary>
        /// No metadata is given, so this scale and PreviewScaleY default to 0 until set.
        /// </summary>
        public static readonly DependencyProperty PreviewScaleXProp =
            DependencyProperty.Register("PreviewScaleX", typeof(double),
                typeof(PrintDialogVm));

        public static readonly DependencyProperty PreviewScaleYProp =
            DependencyProperty.Register("PreviewScaleY", typeof(double),
                typeof(PrintDialogVm));

        public static readonly DependencyProperty PrinterNameProperty =
            DependencyProperty.Register("PrinterName", typeof(string), typeof(PrintDialogVm),
                new UIPropertyMetadata(""));

        /// <summary>
        /// Starts at 0 and is not changed anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty PrintProgressProperty =
            DependencyProperty.Register("PrintProgress", typeof(uint),
                typeof(PrintDialogVm),
                new UIPropertyMetadata((uint)0));

        public static readonly DependencyProperty TemplateFileProperty =
            DependencyProperty.Register("TemplateFile", typeof(string),
                typeof(PrintDialogVm),
                new UIPropertyMetadata("", TemplateFileChanged));

        #endregion Dependency Properties

        /// <summary>
        /// Template file names are resolved against this folder, not the process working directory.
        /// </summary>
        public string currentAssemblyDirectoryName;

        private IPrintable printableModule;

        private IPrintableUserParameters printableUserParams;

        /// <summary>
        /// LoadPrintData replaces this list with the module's result, and RefreshVisuals reads it
        /// to rebuild PageSelection.
        /// </summary>
        private List<Visual> printableVisuals;

        private bool isDataLoaded = false;

        private Size pagePrintableArea;

        private PrintDialog printDialog;

        public PrintDialogVm()
        {
            try
            {
                currentAssemblyDirectoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                printableVisuals = new List<Visual>();

                // Placeholder of 500 by 800 that the dialog's real printable area overwrites a few
                // steps later.
                PagePrintableArea = new Size(500d, 800d);

                // Populo a combobox dei template disponibili
                FileInfo[] fiArr = new DirectoryInfo(Path.Combine(currentAssemblyDirectoryName, TemplatePath)).GetFiles("*.xml");
                // Only the file name is stored; LoadPrintData joins it back onto the template
                // folder. If the folder is missing, GetFiles throws and construction fails.
                AvailableTemplates = new ObservableCollection<string>();
                foreach (FileInfo fi in fiArr)
                {
                    AvailableTemplates.Add(fi.Name);
                }

                PageSelection = new ObservableCollection<PageSelectionVm>();

                // With no templates, TemplateFile stays "" and the combined path in LoadPrintData
                // is just the template folder.
                if (AvailableTemplates.Count > 0)
                    TemplateFile = AvailableTemplates[0];

                // The dialog is created after TemplateFile is set, so the change callback's
                // RefreshVisuals runs while PrintableModule is still null and does nothing.
                printDialog = new PrintDialog();

                PagePrintableArea = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

                // A fresh PrintDialog starts on the default queue, so this is the default
                // printer's name.
                PrinterName = printDialog.PrintQueue.Name;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ObservableCollection<string> AvailableTemplates
        {
            get { return (ObservableCollection<string>)GetValue(AvailableTemplatesProperty); }
            set { SetValue(AvailableTemplatesProperty, value); }
        }

        public string CustomData
        {
            get { return (string)GetValue(CustomDataProperty); }
            set { SetValue(CustomDataProperty, value); }
        }

        public bool IsDataLoaded { get => isDataLoaded; set => isDataLoaded = value; }
        public Size PagePrintableArea { get => pagePrintableArea; set => pagePrintableArea = value; }

        public ObservableCollection<PageSelectionVm> PageSelection
        {
            get { return (ObservableCollection<PageSelectionVm>)GetValue(PageSelectionProperty); }
            set { SetValue(PageSelectionProperty, value); }
        }

        public double previewScaleX
        {
            get { return (double)GetValue(PreviewScaleXProp); }
            set { SetValue(PreviewScaleXProp, value); }
        }

        public double previewScaleY
        {
            get { return (double)GetValue(PreviewScaleYProp); }
            set { SetValue(PreviewScaleYProp, value); }
        }

        public IPrintable PrintableModule { get => printableModule; set => printableModule = value; }

        public IPrintableUserParameters PrintableUserParameters { get => printableUserParams; set => printableUserParams = value; }

        public string PrinterName
        {
            get { return (string)GetValue(PrinterNameProperty); }
            set { SetValue(PrinterNameProperty, value); }
        }

        public uint? PrintProgress
        {
            get { return (uint?)GetValue(PrintProgressProperty); }
            set { SetValue(PrintProgressProperty, value); }
        }

        public string TemplateFile
        {
            get { return (string)GetValue(TemplateFileProperty); }
            set { SetValue(TemplateFileProperty, value); }
        }

        PrintDialog PrintDialog { get => printDialog; set => printDialog = value; }


        /// <summary>
        /// Does nothing before the dialog exists. After swapping queues it re-reads the area
        /// because that depends on the printer, but pages already built keep their old size until
        /// LoadPrintData and RefreshVisuals run again.
        /// </summary>
        public void ChangePrinter(string printerName)
        {
            if (printDialog == null)
                return;

            printDialog.PrintQueue = new PrintQueue(new PrintServer(), printerName);

            PagePrintableArea = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            PrinterName = printDialog.PrintQueue.Name;
        }

        public bool LoadPrintData()
        {
            if (PrintableModule == null)
            {
                IsDataLoaded = false;
                return IsDataLoaded;
            }

            // Clearing first means a failed load leaves an empty list rather than the previous
            // template's pages.
            printableVisuals.Clear();

            IsDataLoaded = false;

            string templateFileFullPath = Path.Combine(currentAssemblyDirectoryName, TemplatePath);

            // prendo il file di template con path
            templateFileFullPath = Path.Combine(templateFileFullPath, TemplateFile);

            try
            {
                // Any exception from the module is swallowed, and the only sign of failure is the
                // false return.
                printableVisuals = PrintableModule.GetVisuals(PagePrintableArea, templateFileFullPath, CustomData);

                IsDataLoaded = true;
            }
            catch
            {
                IsDataLoaded = false;
            }

            return IsDataLoaded;
        }

        public void Print()
        {
            IEnumerable<Visual> visuals;

            // Pages are taken in PageSelection order, and only those whose IsSelected is true are
            // kept.
            visuals = PageSelection.Cast<PageSelectionVm>().Where(ps => ps.IsSelected).Select(ps => ps.PageImage);

            // An empty selection returns before any orientation change or print job.
            if (visuals.Count() == 0)
                return;

            // Landscape is set only when the user parameters ask for it. Nothing resets it, so it
            // stays on the dialog's ticket for later prints.
            if (PrintableUserParameters != null && this.PrintableUserParameters.ForceLandscape())
            {
                printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
            }

            VisualPaginator wrapper = new VisualPaginator(visuals.ToList());
            // The paginator's page size comes from the current printer's printable area.
            wrapper.PageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            // The string is the job description the print queue shows.
            printDialog.PrintDocument(wrapper, "Stampa Labels");
        }

        /// <summary>
        /// The guard checks PrintableModule, not IsDataLoaded, so after a failed load this clears
        /// the page list and adds nothing.
        /// </summary>
        public void RefreshVisuals()
        {
            if (PrintableModule != null)
            {
                PageSelection.Clear();
                foreach (Visual v in printableVisuals)
                {
                    PageSelection.Add(new PageSelectionVm() { PageImage = v });
                }
            }
        }

        public void ShowPrintSettings()
        {
            // A null dialog gives null and a cancelled dialog gives false; both leave the area and
            // printer name unchanged.
            bool? bPrint = printDialog?.ShowDialog();
            if (bPrint == null || bPrint == false)
                return;

            // The user may have chosen another printer or paper, so the area and name are read
            // again.
            PagePrintableArea = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            PrinterName = printDialog.PrintQueue.Name;
        }

        /// <summary>
        /// Changing CustomData triggers no reload; it takes effect at the next LoadPrintData.
        /// </summary>
        private static void CustomDataChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void TemplateFileChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the changed instance arrives as sender.
            PrintDialogVm vm = sender as PrintDialogVm;

            if (vm == null)
                return;

            vm.RefreshVisuals();
        }
        /// <summary>
        /// Returns early without a dialog; otherwise it re-reads the area, rebuilds the page list
        /// from the stored visuals and then updates the printer name.
        /// </summary>
        private void SetPrintInfo()
        {
            if (PrintDialog == null)
                return;

            try
            {
                PagePrintableArea = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

                RefreshVisuals();

                PrinterName = PrintDialog.PrintQueue.Name;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

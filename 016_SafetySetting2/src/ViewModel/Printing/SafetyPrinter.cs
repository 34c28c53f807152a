/*
 * Builds and prints a safety parameter report for one drive, from parameters read off a connected
 * drive or from an offline file. PrintReportOnlineAsync and PrintReportOfflineAsync both lead into
 * StartPrintReport. StartPrintReport lists report templates, lets the user pick one, fills
 * safetyWizardParam and opens a print wizard that holds printContainer. The wizard gets Print and
 * GetDeviceInfoAsString as callbacks. Print exposes safetyWizardParam as printData only while
 * LaunchPrint runs, with this object as the Printable. GetVisuals needs both printData and
 * printContainer and lays out pages from parsed XAML templates, each bound to a
 * SafetyPrintablePageData from CreatePrintPageData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Utils;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.Providers;
using SafetySetting2.View;
using SafetySetting2.View.Printing;

namespace SafetySetting2.ViewModel.Printing
{
    /// <summary>
    /// Holds state shared between calls: dirveElm and baseDriveParameter from AttachToDrive,
    /// safetyWizardParam from StartPrintReport, printContainer while the wizard is open and
    /// printData while Print runs.
    /// </summary>
    internal class SafetyPrinter : ISafetyPrinter, IPrintable, IDisposable
    {
        #region class SafetyPrintablePageData

        /// <summary>
        /// Page data set as the DataContext of each printed page; adds FSE and FSO type and
        /// revision and FSOCRC text to the base PrintablePageData fields, and CreatePrintPageData
        /// fills all five, using "-" where it has no value.
        /// </summary>
        internal class SafetyPrintablePageData : PrintablePageData
        {
            private string fseRev;
            private string fseType;
            private string fsoLansara;
            private string fsoRev;
            private string fsoType;

            public string FSErev
            {
                get => fseRev;
                set => fseRev = value;
            }

            public string FSEtype
            {
                get => fseType;
                set => fseType = value;
            }

            /// <summary>
            /// FSOCRC is kept in fsoLansara; CreatePrintPageData fills it from a visible
            /// parameter's value or "-".
            /// </summary>
            public string FSOCRC
            {
                get => fsoLansara;
                set => fsoLansara = value;
            }

            public string FSOrev
            {
                get => fsoRev;
                set => fsoRev = value;
            }

            public string FSOtype
            {
                get => fsoType;
                set => fsoType = value;
            }
        }

        #endregion //class SafetyPrintablePageData

        private readonly IDispatcherProxy _dispatcherProxy;
        private readonly IDriveService _driveService;
        private readonly IFileSystem _fileSystem;
        private readonly IGlobalInfo _globalInfo;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private readonly IRepository _repository;
        /// <summary>
        /// Light grey fill for group rows in the parameter grid; GetVisuals freezes it before use
        /// so the one instance can serve every row.
        /// </summary>
        private readonly Brush dataGridControlOddRowBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 240, 240, 240));
        private readonly ISafetyConfigurationReader _safetyConfigurationReader;
        private readonly ISafetyModuleTypeAndSwVersionProvider _safetyModuleTypeAndSwVersionProvider;
        private readonly ISafetyPrintWizardFactory _safetyPrintWizardFactory;
        private readonly ISafetyPrintWizardSelectorFactory _safetyPrintWizardSelectorFactory;
        private readonly ISafetyWizardParametersFactory _safetyWizardParametersFactory;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        /// <summary>
        /// Set by StartPrintReport from the wizard window and cleared by Wizard_Closed and Dispose;
        /// GetVisuals reads its page configuration and templates and builds nothing while it is
        /// null.
        /// </summary>
        internal SafetyPrintContainer printContainer;

        /// <summary>
        /// Non-null only while Print runs LaunchPrint; GetVisuals and CreatePrintPageData read the
        /// parameters and FSO values from it.
        /// </summary>
        internal SafetyWizardParameters printData;
        /// <summary>
        /// Set by the entry method, true for offline and false for online; it picks the report name
        /// in CreatePrintPageData and whether StartPrintReport reads a file or the drive.
        /// </summary>
        internal bool printOffline;
        private IParameterPropertiesReader _parameterPropertiesReader;
        /// <summary>
        /// Loaded in AttachToDrive; when present, it supplies drive name, type and model for the
        /// page data.
        /// </summary>
        private IDriveParameterSource baseDriveParameter;
        /// <summary>
        /// Set by Dispose; afterwards AttachToDrive does nothing and further Dispose calls return
        /// at once.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Drive found by AttachToDrive; offline printing clears it, after which device info comes
        /// back empty, and online printing reads channel and node from it.
        /// </summary>
        private IUiDrive dirveElm;
        /// <summary>
        /// Built fresh by each StartPrintReport that gets past template selection, copied to
        /// printData by Print and disposed by Dispose.
        /// </summary>
        private SafetyWizardParameters safetyWizardParam;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="localizationProvider"></param>
        /// <param name="dispatcherProxy"></param>
        /// <param name="safetyConfigurationReader"></param>
        /// <param name="usageAnalyticsCollector"></param>
        /// <param name="driveService"></param>
        /// <param name="repository"></param>
        /// <param name="safetyModuleTypeAndSwVersionProvider"></param>
        /// <param name="safetyPrintWizardSelectorFactory"></param>
        /// <param name="safetyWizardParametersFactory"></param>
        /// <param name="safetyPrintWizardFactory"></param>
        /// <param name="globalInfo"></param>
        /// <param name="fileSystem"></param>
        public SafetyPrinter(ICustomLogger logger,
            ILocalizationProvider localizationProvider,
            IDispatcherProxy dispatcherProxy,
            ISafetyConfigurationReader safetyConfigurationReader,
            IUsageAnalyticsCollector usageAnalyticsCollector,
            IDriveService driveService,
            IRepository repository, ISafetyModuleTypeAndSwVersionProvider safetyModuleTypeAndSwVersionProvider,
            ISafetyPrintWizardSelectorFactory safetyPrintWizardSelectorFactory,
            ISafetyWizardParametersFactory safetyWizardParametersFactory,
            ISafetyPrintWizardFactory safetyPrintWizardFactory,
            IGlobalInfo globalInfo,
            IFileSystem fileSystem)
        {
            // Only stores the dependencies; no drive is attached until AttachToDrive or
            // PrintReportOnlineAsync runs.
            _logger = logger;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _localizationProvider = localizationProvider;
            _dispatcherProxy = dispatcherProxy;
            _repository = repository;
            _safetyWizardParametersFactory = safetyWizardParametersFactory;
            _safetyModuleTypeAndSwVersionProvider = safetyModuleTypeAndSwVersionProvider;
            _safetyPrintWizardSelectorFactory = safetyPrintWizardSelectorFactory;
            _safetyConfigurationReader = safetyConfigurationReader;
            _driveService = driveService;
            _safetyPrintWizardFactory = safetyPrintWizardFactory;
            _globalInfo = globalInfo;
            _fileSystem = fileSystem;
        }

        #region ISafetyPrinter Members

        /// <summary>
        ///     Get the parameterPropertiesReader.
        /// </summary>
        public IParameterPropertiesReader ParameterPropertiesReader
        {
            get => _parameterPropertiesReader;
            set
            {
                // The value is forwarded to the configuration reader on every set, even when it is
                // the reference already held here, so the reader always has the latest value.
                _safetyConfigurationReader.ParameterPropertiesReader = value;
                if (!ReferenceEquals(_parameterPropertiesReader, value))
                {
                    _parameterPropertiesReader = value;
                }
            }
        }

        /// <summary>
        ///     Attach to a drive with the given channel and drivenode.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="drivenode"></param>
        public void AttachToDrive(int channel, int drivenode)
        {
            if (disposed)
            {
                return;
            }

            // Both lookups use the same channel and node and replace any earlier drive; the casts
            // throw InvalidCastException if the service or repository return objects of other
            // types.
            dirveElm = (IUiDrive) _driveService.GetDrive(channel, drivenode);
            baseDriveParameter = (IDriveParameterSource) _repository.Load(channel, drivenode);
        }

        /// <summary>
        ///     Get a new copy of the device information data for the given key.
        /// </summary>
        /// <param name="code">key</param>
        /// <returns></returns>
        public string GetDeviceInfoAsString(int code)
        {
            // With no drive attached, as in offline printing or before AttachToDrive, every code
            // yields an empty string.
            if (dirveElm == null)
            {
                return string.Empty;
            }

            try
            {
                // Casting an int to an enum never throws, even for a code outside DevInfoCode; any
                // exception from the lookup becomes an empty string below, while a null result
                // from GetDeviceInfo gives null rather than empty.
                var dt = (DevInfoCode) code;
                var retData = dirveElm.GetDeviceInfo(dt);
                return retData?.ValueString;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///     Create a list of visuals with the given printable area.
        /// </summary>
        /// <param name="printableArea"></param>
        /// <param name="templateFile"></param>
        /// <param name="customData"></param>
        /// <returns></returns>
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            // Returns an empty list when printData or printContainer is missing, so pages are
            // produced only while Print runs and the wizard is open.
            var allVisuals = new List<Visual>();
            if (printData == null)
            {
                _logger.Warn("No printdata!");
                return allVisuals;
            }

            if (printContainer == null)
            {
                _logger.Warn("No printcontainer!");
                return allVisuals;
            }

            // Freeze throws when CanFreeze is false, hence the check; once frozen the brush can't
            // change and is shared by all group rows.
            if (dataGridControlOddRowBackgroundBrush.CanFreeze)
            {
                dataGridControlOddRowBackgroundBrush.Freeze();
            }

            // fileName stays empty, so every page gets an empty CustomInfo.
            var fileName = string.Empty;
            // pagenumber counts every page built, including the continuation pages a parameter
            // grid adds, and its final value becomes TotalPages on all pages.
            var pagenumber = 0;
            const int rowheigth = 30;
            // Each configured page starts its own template control; a template without a
            // uiGridContentControlView element is laid out but not added to the result.
            foreach (var page in printContainer.PrintConfig.PrintPages)
            {
                pagenumber++;
                var pageData = CreatePrintPageData(pagenumber, fileName);
                Control printableControl;
                try
                {
                    // A parse failure ends the whole job: the pages built so far are returned and
                    // the TotalPages pass at the end is skipped.
                    printableControl = XamlReader.Parse(printContainer.PrintTemplate) as Control;
                }
                catch (Exception e)
                {
                    _logger.Error("A print template cannot be parsed: " + e.Message);
                    return allVisuals;
                }

                // Layout is forced here because ActualWidth and ActualHeight of the content area
                // stay zero until the control is measured and arranged, and the stack panel below
                // is sized from them.
                printableControl.BeginInit();
                printableControl.Width = printableArea.Width;
                printableControl.Height = printableArea.Height;
                printableControl.DataContext = pageData;
                printableControl.EndInit();
                printableControl.Measure(printableArea);
                printableControl.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                printableControl.UpdateLayout();

                // All page items go into one vertical stack panel sized to the template's content
                // area, which is placed into that area after the items are done.
                if (printableControl.FindName("uiGridContentControlView") is ContentControl cnt)
                {
                    var vc = new StackPanel
                    {
                        Orientation = Orientation.Vertical,
                        Width = cnt.ActualWidth,
                        Height = cnt.ActualHeight
                    };

                    // leftHeigth is the height still free on the current page; items placed before
                    // a pagegrid reduce it, which cuts the rows that fit on the grid's first page.
                    var leftHeigth = vc.Height;

                    // A shared size scope lets Grid columns that use SharedSizeGroup line up
                    // across every row placed in this panel.
                    Grid.SetIsSharedSizeScope(vc, true);

                    // Items are handled in configured order; pagegrid, pagesignature,
                    // pagelinebreak and the wizard: prefix are recognised, and any other item adds
                    // nothing.
                    foreach (string item in page.PageItems)
                    {
                        if (item == "pagegrid")
                        {
                            // The do-while runs at least once, so with zero visible parameters one
                            // page holding only the bold first row is still produced.
                            var visibleParameterCount = printData.VisibleParameters.Count;
                            var pageOffset = 0;
                            var isExit = false;
                            do
                            {
                                // This bold row opens every grid page and holds no parameter data.
                                var row = new SafetySettingRowPrintGrid();

                                row.BeginInit();
                                row.EndInit();

                                vc.Children.Add(row);
                                row.Height = rowheigth;
                                row.Measure(new Size(cnt.ActualWidth, rowheigth));
                                row.Arrange(new Rect(0, 0, cnt.ActualWidth, rowheigth));
                                row.FontWeight = FontWeights.Bold;

                                // The count comes from the height left on this page after the
                                // header row. For example, 600 units of height at 30 per row gives
                                // 19 rows. With 45 visible parameters the pages then take 19, 19
                                // and 7.
                                var itemsPerPage = (int) ((leftHeigth - rowheigth) / rowheigth);
                                var idxvalue = string.Empty;

                                // amount is the smaller of the rows that fit and the parameters
                                // still left, so only the last grid page takes the remainder.
                                var amount = 0;
                                if (visibleParameterCount - pageOffset > itemsPerPage)
                                {
                                    amount = itemsPerPage;
                                }
                                else
                                {
                                    amount = visibleParameterCount - pageOffset;
                                }

                                for (var idx = 0; idx < amount; idx++)
                                {
                                    // pageOffset carries over between grid pages, so each visible
                                    // parameter is printed once and in list order.
                                    var p = printData.VisibleParameters[pageOffset];
                                    pageOffset++;
                                    var inRow = new SafetySettingRowPrintGrid
                                    {
                                        Height = rowheigth
                                    };

                                    inRow.Measure(new Size(cnt.ActualWidth, rowheigth));
                                    inRow.Arrange(new Rect(0, 0, cnt.ActualWidth, rowheigth));

                                    // Group rows leave the index column empty; FSO parameter rows
                                    // show group and index, for example group 3 and index 12
                                    // become "3/12".
                                    if (p.IsGroup)
                                    {
                                        idxvalue = string.Empty;
                                    }
                                    else
                                    {
                                        if (p.Target == SafetyParameterTarget.FSO)
                                        {
                                            idxvalue = p.Group + "/" + p.Index;
                                        }
                                        else if (p.Target == SafetyParameterTarget.FSO)
                                        {
                                            idxvalue = p.Index.ToString();
                                        }
                                    }

                                    inRow.idx.Content = idxvalue;
                                    inRow.name.Content = p.Name;

                                    // Group rows serve as section headings: left-aligned, shaded
                                    // with the frozen brush, with value, unit and default cleared.
                                    if (p.IsGroup)
                                    {
                                        inRow.idx.HorizontalContentAlignment = HorizontalAlignment.Left;
                                        inRow.Background = dataGridControlOddRowBackgroundBrush;
                                        inRow.value.Content = string.Empty;
                                        inRow.unit.Content = string.Empty;
                                        inRow.def.Content = string.Empty;
                                    }
                                    else
                                    {
                                        inRow.value.Content = p.Value;
                                        inRow.unit.Content = p.Unit;
                                        inRow.def.Content = p.Default;
                                    }

                                    vc.Children.Add(inRow);
                                }

                                // The filled page is added, and a fresh template page is then
                                // built at once; it takes the next grid rows or, after the last
                                // parameter, the page items that follow.
                                cnt.Content = vc;
                                allVisuals.Add(printableControl);

                                // Each continuation page gets the next number and new page data,
                                // and its full content height becomes leftHeigth again.
                                pagenumber++;
                                pageData = CreatePrintPageData(pagenumber, fileName);
                                try
                                {
                                    printableControl = XamlReader.Parse(printContainer.PrintTemplate) as Control;
                                }
                                catch (Exception e)
                                {
                                    _logger.Error("A print template cannot be parsed: " + e.Message);
                                    return allVisuals;
                                }

                                printableControl.BeginInit();
                                printableControl.Width = printableArea.Width;
                                printableControl.Height = printableArea.Height;
                                printableControl.DataContext = pageData;
                                printableControl.EndInit();
                                printableControl.Measure(printableArea);
                                printableControl.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                                printableControl.UpdateLayout();

                                cnt = printableControl.FindName("uiGridContentControlView") as ContentControl;
                                vc = new StackPanel
                                {
                                    Orientation = Orientation.Vertical,
                                    Width = cnt.ActualWidth,
                                    Height = cnt.ActualHeight
                                };

                                leftHeigth = vc.Height;

                                Grid.SetIsSharedSizeScope(vc, true);

                                // Once every parameter is placed the loop stops; the fresh page
                                // just built stays current and is added at the end of the outer
                                // loop even if no items follow.
                                if (pageOffset >= visibleParameterCount)
                                {
                                    isExit = true;
                                }
                            } while (!isExit);
                        }
                        else if (item == "pagesignature")
                        {
                            // Unlike a page template, a signature template that fails to parse is
                            // only logged, and the page goes on without it.
                            Control signatureControl = null;
                            try
                            {
                                signatureControl = XamlReader.Parse(printContainer.SignatureTemplate) as Control;
                            }
                            catch (Exception e)
                            {
                                _logger.Error("A print template cannot be parsed: " + e.Message);
                            }

                            if (signatureControl != null)
                            {
                                // Measuring at the panel width with unbounded height gives the
                                // height the signature needs, which is taken off leftHeigth.
                                signatureControl.Measure(new Size(vc.Width, double.PositiveInfinity));
                                leftHeigth -= signatureControl.DesiredSize.Height;
                                vc.Children.Add(signatureControl);
                            }
                        }
                        else if (item == "pagelinebreak")
                        {
                            // A line break is an empty label at least 150 wide inside a horizontal
                            // panel; its measured height is the gap and is also taken off
                            // leftHeigth.
                            var lines = new StackPanel
                            {
                                Orientation = Orientation.Horizontal
                            };

                            var label1 = new Label
                            {
                                MinWidth = 150.0
                            };

                            lines.Children.Add(label1);

                            if (lines != null)
                            {
                                lines.Measure(new Size(vc.Width, double.PositiveInfinity));
                                leftHeigth -= lines.DesiredSize.Height;
                                vc.Children.Add(lines);
                            }
                        }
                        else if (item.StartsWith("wizard:"))
                        {
                            // The text after the seven-character "wizard:" prefix is the ItemID to
                            // find, for example "wizard:Customer" gives "Customer".
                            var wizardPart = item.Substring(7, item.Length - 7);
                            SafetyWizardItem wizardItem = null;
                            // Pages are searched in order and the first item with a matching
                            // ItemID wins; wizardItem is reset for each page, so it ends null when
                            // no page has the ID.
                            for (var pageIdx = 0; pageIdx < printContainer.Wizard.Pages.Count; pageIdx++)
                            {
                                wizardItem = null;
                                foreach (var pageItem in printContainer.Wizard.Pages[pageIdx].WizardItems)
                                {
                                    if (wizardPart == pageItem.ItemID)
                                    {
                                        wizardItem = pageItem;
                                        break;
                                    }
                                }

                                if (wizardItem != null)
                                {
                                    break;
                                }
                            }

                            // The item is printed unless it is marked OmitPrintEmpty and its value
                            // is null or whitespace text.
                            if (!wizardItem.OmitPrintEmpty || (wizardItem.Value != null && !string.IsNullOrWhiteSpace(wizardItem.Value.ToString())))
                            {
                                // Indent grows by 8 for each heading level above 1: levels 0 and 1
                                // get 0, level 2 gets 8 and level 3 gets 16.
                                var margin = 0d;
                                if (wizardItem.HeadingLevel == 0)
                                {
                                    margin = 0;
                                }
                                else
                                {
                                    margin = (wizardItem.HeadingLevel - 1) * 8;
                                }

                                // Only these types produce output; any other Type adds nothing and
                                // leaves leftHeigth unchanged.
                                switch (wizardItem.Type)
                                {
                                    case "Label":
                                    case "Form":
                                    case "Logo":
                                    {
                                        // Label, Form and Logo all print as caption and value side
                                        // by side, the caption at least 150 wide so the values
                                        // line up; the value is shown through Convert.ToString.
                                        var caption = Utils.WizardTranslationItem(wizardItem.Caption);
                                        var value = Convert.ToString(wizardItem.Value);

                                        var sp = new StackPanel
                                        {
                                            Orientation = Orientation.Horizontal,
                                            Margin = new Thickness(margin, 0, 0, 0)
                                        };

                                        var label1 = new Label
                                        {
                                            MinWidth = 150.0,
                                            Content = caption
                                        };
                                        Utils.SetFontStyle(label1, wizardItem.HeadingLevel);

                                        var label2 = new Label
                                        {
                                            Content = value
                                        };
                                        Utils.SetFontStyle(label2, wizardItem.HeadingLevel);

                                        sp.Children.Add(label1);
                                        sp.Children.Add(label2);

                                        if (sp != null)
                                        {
                                            sp.Measure(new Size(vc.Width, double.PositiveInfinity));
                                            leftHeigth -= sp.DesiredSize.Height;
                                            vc.Children.Add(sp);
                                        }

                                        break;
                                    }
                                    // TextArea puts its caption above the text, styled with
                                    // HeadingLevel + 1 rather than the item's own level.
                                    case "TextArea":
                                    {
                                        var sp = new StackPanel
                                        {
                                            Orientation = Orientation.Vertical,
                                            Margin = new Thickness(margin, 0, 0, 0)
                                        };

                                        var caption = Utils.WizardTranslationItem(wizardItem.Caption);

                                        var label1 = new Label
                                        {
                                            Width = vc.Width,
                                            Content = caption
                                        };
                                        Utils.SetFontStyle(label1, wizardItem.HeadingLevel + 1);

                                        // The text block is 24 narrower than the panel, so its 12
                                        // margin on each side keeps it inside the panel width.
                                        var marsize = 12.0;

                                        var text = new TextBlock
                                        {
                                            Margin = new Thickness(marsize),
                                            Width = vc.Width - marsize * 2,
                                            Text = Convert.ToString(wizardItem.Value)
                                        };

                                        sp.Children.Add(label1);
                                        sp.Children.Add(text);

                                        if (sp != null)
                                        {
                                            sp.Measure(new Size(vc.Width, double.PositiveInfinity));
                                            leftHeigth -= sp.DesiredSize.Height;
                                            vc.Children.Add(sp);
                                        }

                                        break;
                                    }

                                    // CheckBox is indented 8 more than other items at the same
                                    // level; the mark is hidden rather than collapsed when
                                    // Convert.ToBoolean gives false, so checked and unchecked rows
                                    // take the same space.
                                    case "CheckBox":
                                    {
                                        var sp = new StackPanel
                                        {
                                            Orientation = Orientation.Horizontal,
                                            Margin = new Thickness(margin + 8, 0, 0, 0)
                                        };

                                        var cb = new SafetySettingPrintCheckboxChecked();

                                        cb.lblCaption.Content = Utils.WizardTranslationItem(wizardItem.Caption);
                                        Utils.SetFontStyle(cb.lblCaption, wizardItem.HeadingLevel);

                                        if (Convert.ToBoolean(wizardItem.Value))
                                        {
                                            cb.chkCheckMark.Visibility = Visibility.Visible;
                                        }
                                        else
                                        {
                                            cb.chkCheckMark.Visibility = Visibility.Hidden;
                                        }

                                        sp.Children.Add(cb);

                                        if (sp != null)
                                        {
                                            sp.Measure(new Size(vc.Width, double.PositiveInfinity));
                                            leftHeigth -= sp.DesiredSize.Height;
                                            vc.Children.Add(sp);
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The panel becomes the content of the current page, which after a pagegrid is
                    // the last page the grid built.
                    cnt.Content = vc;

                    allVisuals.Add(printableControl);
                }
            }

            // TotalPages is known only once every page exists, so a final pass sets it on all page
            // data.
            foreach (var visual in allVisuals)
            {
                if (visual is Control ctrl)
                {
                    if (ctrl.DataContext is PrintablePageData ppData)
                    {
                        ppData.TotalPages = pagenumber;
                    }
                }
            }

            return allVisuals;
        }

        /// <summary>
        ///     Print.
        ///     Launch the print of the prepared safety parameters.
        /// </summary>
        public void Print()
        {
            // The translated document name becomes the print window title.
            var fileName = _localizationProvider.GetTranslation("L_PRINT_DOCUMENTNAME_LABEL");
            // printData is set only for the span of LaunchPrint and nulled again afterwards, so
            // GetVisuals called outside Print returns no pages.
            printData = safetyWizardParam;

            // Template selection and free comment are hidden in the print window, and this object
            // is the Printable that supplies the pages.
            var invokeArgs = new PrintingInvokeArgs
            {
                HideTemplateSelection = true,
                HideFreeComment = true,
                Printable = this,
                PrintWindowTitle = fileName
            };
            Core.Utils.PrintHelper.LaunchPrint(invokeArgs);

            printData = null;
        }

        /// <summary>
        ///     Create and launch the print report.
        ///     Offline printing.
        /// </summary>
        /// <param name="owner"></param>
        public async Task PrintReportOfflineAsync(Window owner)
        {
            // Offline mode drops any attached drive, so StartPrintReport skips its drive check and
            // device info returns empty strings; baseDriveParameter is kept, so drive names from
            // an earlier attach still reach the page data.
            printOffline = true;
            if (dirveElm != null)
            {
                dirveElm = null;
            }

            // Empty FSO type and version are passed on; CreatePrintPageData prints "-" for either
            // of them that stays blank.
            await StartPrintReport(owner, "", "");
        }

        /// <summary>
        ///     Read the safety parameter from the given drive.
        ///     and launch the print for this parameters.
        ///     Online printing.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        /// <param name="fsoType"></param>
        /// <param name="fsoVersion"></param>
        public async Task PrintReportOnlineAsync(Window owner, int channel, int node, string fsoType, string fsoVersion)
        {
            printOffline = false;
            // An attached drive with the same channel and node is reused; with no drive attached
            // both sides are null, never equal an int, and the else branch attaches.
            if (dirveElm?.Channel == channel && dirveElm?.DriveNode == node)
            {
                await StartPrintReport(owner, fsoType, fsoVersion);
            }
            else
            {
                // After Dispose, AttachToDrive does nothing, dirveElm stays null and
                // StartPrintReport stops at its drive check.
                AttachToDrive(channel, node);
                await StartPrintReport(owner, fsoType, fsoVersion);
            }
        }

        #endregion //ISafetyPrinter Members

        internal SafetyPrintablePageData CreatePrintPageData(int pagenumber, string customData)
        {
            _logger.Info($"BXC=>File: SafetyPrinter.cs; Method=> CreatePrintPageData(); Parameter=> pagenumber:{pagenumber} ");
            var ppData = new SafetyPrintablePageData
            {
                CustomInfo = customData
            };

            // Drive fields stay unset when no drive parameters were loaded, such as offline
            // printing without an earlier attach.
            if (baseDriveParameter != null)
            {
                ppData.DriveName = baseDriveParameter.DriveProperties.Name;
                ppData.DriveType = baseDriveParameter.DriveProperties.DriveModel;
                ppData.DriveModel = baseDriveParameter.DriveProperties.ProductFamily;
            }

            // FSO fields start as "-" and are replaced only by non-blank values from printData.
            ppData.FSOrev = "-";
            ppData.FSOtype = "-";

            if (printData != null)
            {
                // FSOCRC takes the value of the first visible parameter with group 200 and index
                // 254, or "-" if none exists.
                var lansaraParameter = printData.VisibleParameters.FirstOrDefault(p => p.Group == 200 && p.Index == 254);
                if (lansaraParameter == null)
                {
                    ppData.FSOCRC = "-";
                }
                else
                {
                    ppData.FSOCRC = lansaraParameter.Value;
                }

                if (!string.IsNullOrWhiteSpace(printData.FsoType))
                {
                    ppData.FSOtype = printData.FsoType;
                }

                if (!string.IsNullOrWhiteSpace(printData.FsoRevision))
                {
                    ppData.FSOrev = printData.FsoRevision;
                }
            }

            // FSE type and revision are always "-".
            ppData.FSErev = "-";
            ppData.FSEtype = "-";

            if (printOffline)
            {
                ppData.ReportName = _localizationProvider.GetTranslation("L_PRINT_SAFETYPARAMETER_OFFLINE_REPORTNAME_LABEL");
            }
            else
            {
                ppData.ReportName = _localizationProvider.GetTranslation("L_PRINT_SAFETYPARAMETER_REPORTNAME_LABEL");
            }

            // Only page 1 is marked first; TotalPages is set later by GetVisuals once all pages
            // exist.
            ppData.PageNumber = pagenumber;
            ppData.IsFirstPage = ppData.PageNumber == 1;
            ppData.DriveUserVersion = _localizationProvider.GetTranslation("L_PRINT_SAFETYPRINTSERVICE_LABEL") + " " + _globalInfo.AppVersion;
            // Each page gets its own creation time, so pages of one job can differ by the time
            // layout takes.
            ppData.PrintDate = DateTime.Now;
            return ppData;
        }

        // The print is cancelled when no template is found or no template is selected.
        // Closing the wizard nulls the printContainer.
        private async Task StartPrintReport(Window owner, string fsoType, string fsoVersion)
        {
            // Offline printing clears dirveElm before calling, so this check stops only online
            // printing that has no drive.
            if (printOffline == false && dirveElm == null)
            {
                _logger.Error("Drive is null.");
                return;
            }

            var templateNames = new List<string>();
            // Templates are looked for under Print\Templates in the application location, then
            // under Templates there when the first folder is missing.
            var dir = _fileSystem.Path.Combine(_globalInfo.Location, "Print", "Templates");

            if (!_fileSystem.Directory.Exists(dir))
            {
                dir = _fileSystem.Path.Combine(_globalInfo.Location, "Templates");
            }

            // If the fallback folder is missing as well, GetFiles throws
            // DirectoryNotFoundException.
            var dinfo = new DirectoryInfo(dir);
            var files = dinfo.GetFiles();

            foreach (var file in files)
            {
                // Every file name containing GeneralReport is offered with that text removed, for
                // example BasicGeneralReport is offered as Basic; the same files array is searched
                // again after selection.
                if (file.Name.Contains("GeneralReport"))
                {
                    templateNames.Add(file.Name.Replace("GeneralReport", ""));
                }
            }

            if (templateNames.Count <= 0)
            {
                return;
            }

            var selectedTemplate = string.Empty;

            var res = false;
            var templateName = string.Empty;
            var offlineFileOrFolderPath = string.Empty;
            // The selector dialog runs through the dispatcher; result, template name and offline
            // path are copied into locals inside the delegate and read after Invoke returns, and
            // the selector is disposed even if ShowDialog throws.
            _dispatcherProxy.Invoke(() =>
            {
                var template = _safetyPrintWizardSelectorFactory.Create(templateNames, printOffline, false);
                try
                {
                    _logger.Info("BXC=> File: SafetySetting.cs; Method: ApplyOfflineTemplate; Parameter: event");
                    res = template.ShowDialog();
                    templateName = (string)template.TemplateName;
                    offlineFileOrFolderPath = (string)template.OfflineFilePath;
                }
                finally
                {
                    template?.Dispose();
                }
            });

            // Offline printing also needs a non-blank template name and file or folder path;
            // online printing ignores the path.
            if (!res || (printOffline && (string.IsNullOrWhiteSpace(templateName) || string.IsNullOrWhiteSpace(offlineFileOrFolderPath))))
            {
                return;
            }

            // A new parameter set is made per report, filled from the offline file or from the
            // parameter list read from the drive.
            safetyWizardParam = _safetyWizardParametersFactory.Create();
            if (printOffline)
            {
                safetyWizardParam.ReadOfflineFile(offlineFileOrFolderPath);
            }
            else
            {
                var pal = await _safetyConfigurationReader.ReadSafetyViewParListAsync(dirveElm.Channel, dirveElm.DriveNode);
                safetyWizardParam.SetParameterList(pal);
            }

            // The caller's FSO type and revision are applied after loading, for both online and
            // offline reports.
            safetyWizardParam.UpdateFsoTypeAndRevision(fsoType, fsoVersion);

            try
            {
                // GeneralReport is appended to the chosen name to find its file again; with no
                // match selectedTemplate stays empty and is still passed to the wizard.
                var fi = files.FirstOrDefault(t => t.Name == templateName + "GeneralReport");
                selectedTemplate = fi?.FullName ?? string.Empty;
            }
            catch (Exception ex)
            {
                selectedTemplate = string.Empty;
                _logger.Error("LaunchReportPrint cannot proceed : " + ex.Message);
                return;
            }

            // The wizard gets the visible parameters plus GetDeviceInfoAsString and Print as
            // callbacks. printContainer is set before ShowDialog, so it is present for any print
            // started from the wizard, and Closed clears it.
            _dispatcherProxy.Invoke(() =>
            {
                ISafetyPrintWizard wizardWindow = null;
                _logger.Info("BXC=> File: SafetySetting.cs; Method: ApplyReportPrint");
                wizardWindow = _safetyPrintWizardFactory.Create(owner, safetyWizardParam.VisibleParameters, GetDeviceInfoAsString, Print);

                printContainer = (SafetyPrintContainer) wizardWindow.CreateSafetyPrintContainer(selectedTemplate);
                wizardWindow.Closed += Wizard_Closed;
                wizardWindow.ShowDialog();
            });
        }

        /// <summary>
        /// From here on GetVisuals logs a missing container and returns no pages until the next
        /// StartPrintReport.
        /// </summary>
        private void Wizard_Closed(object sender, EventArgs e)
        {
            printContainer = null;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // This method passes only true, so the first call always runs the clean-up below.
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // Only safetyWizardParam is disposed; the other references are simply dropped, and
            // printData may point at the same disposed object until it is nulled here.
            if (disposing)
            {
                if (safetyWizardParam != null)
                {
                    safetyWizardParam.Dispose();
                }

                safetyWizardParam = null;
                printContainer = null;
                printData = null;
                dirveElm = null;
                baseDriveParameter = null;
            }

            disposed = true;
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using Core.Lib.Interface;
using Core.Lib.Xaml;

namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// a printable report
    /// </summary>
    internal class WizardPrintable : IPrintable, IDisposable
    {
        #region Private Members

        /// <summary>
        /// container for objects which are needed to build a page
        /// </summary>
        private class PrintableDisposablesContainer
        {
            /// <summary>
            /// content control which will be printed
            /// </summary>
            public ContentControl Content { get; set; }

            /// <summary>
            /// user control which is the scope of the content control
            /// </summary>
            public Control UserControl { get; set; }

            /// <summary>
            /// clear members
            /// </summary>
            internal void Clear()
            {
                UserControl = null;
                Content = null;
            }
        }

        /// <summary>
        /// a printable component with its printing settings
        /// </summary>
        private class PrintingItem : IDisposable
        {
            /// <summary>
            /// initializes a new printing item
            /// </summary>
            /// <param name="component">the component to print</param>
            /// <param name="printingSettings">the printing settings of the component</param>
            public PrintingItem(FrameworkElement component, WizardPrintingSettings printingSettings)
            {
                Component = component;
                // The settings are copied, so the pagination reads values that do not change along
                // with the component configuration; null becomes the empty settings.
                PrintingSettings = printingSettings?.Clone() as WizardPrintingSettings ?? WizardPrintingSettings.Empty;
            }

            /// <summary>
            /// the component to print
            /// </summary>
            public FrameworkElement Component { get; private set; }

            /// <summary>
            /// the printing settings of the component
            /// </summary>
            public WizardPrintingSettings PrintingSettings { get; private set; }

            /// <summary>
            /// clear members
            /// </summary>
            public void Dispose()
            {
                Component = null;
                PrintingSettings = WizardPrintingSettings.Empty;
            }
        }

        /// <summary>
        /// provides loading xaml at runtime
        /// </summary>
        private IXamlLoader _xamlLoader;

        /// <summary>
        /// file system
        /// </summary>
        private IFileSystem _fileSystem;

        /// <summary>
        /// the logger to log to
        /// </summary>
        private ICustomLogger _logger;

        /// <summary>
        /// provides message windows
        /// </summary>
        private IMessageWindowProvider _messageWindowProvider;

        /// <summary>
        /// the value provider of the wizard page
        /// </summary>
        private WizardConfiguration _wizardConfiguration;

        /// <summary>
        /// provides localized informations
        /// </summary>
        private LocalizationProvider _localizationProvider;

        /// <summary>
        /// the printing parameters
        /// </summary>
        private PrintingParameters _printingParameters;

        /// <summary>
        /// true if dispose was already called
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// provides internal gui components
        /// </summary>
        private IWizardComponentProvider _wizardComponentProvider;

        /// <summary>
        /// provides stored values from wizard configuration
        /// </summary>
        private IWizardComponentValueProvider _wizardDataProvider;

        /// <summary>
        /// a default width in DIP
        /// </summary>
        private double _initialWidth = 1200;

        /// <summary>
        /// printing settings
        /// </summary>
        private readonly WizardPrintingSettings _pageBreakwizardPrintingSettings = new WizardPrintingSettings
        {
            AddToReport = true,
            BlankLineAfter = false,
            OmitIfEmpty = false,
            PageBreakAfter = false
        };

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// initializes a new instance of <see cref="Core.CustomWizard.Providers.WizardPrintable"/>
        /// </summary>
        /// <param name="xamlLoader">xaml loader to provide user control for certain wizard components</param>
        /// <param name="fileSystem">file system provider</param>
        /// <param name="logger">the logger to log to</param>
        /// <param name="wizardComponentProvider">provides internal gui components</param>
        /// <param name="messageWindowProvider">message window provider</param>
        /// <param name="localizationProvider">provides localized informations</param>
        public WizardPrintable(IXamlLoader xamlLoader,
            IFileSystem fileSystem,
            ICustomLogger logger,
            IWizardComponentProvider wizardComponentProvider,
            IMessageWindowProvider messageWindowProvider,
            LocalizationProvider localizationProvider)
        {
            // create a default wizard configuration
            _wizardConfiguration = WizardConfiguration.Empty;

            // empty printing parameters
            _printingParameters = PrintingParameters.Empty;

            _xamlLoader = xamlLoader;
            _fileSystem = fileSystem;
            _logger = logger;
            _wizardComponentProvider = wizardComponentProvider;
            _messageWindowProvider = messageWindowProvider;
            _localizationProvider = localizationProvider;
        }

        #endregion Constructors

        #region IDisposable Support

        /// <summary>
        /// dispose object instance
        /// </summary>
        public void Dispose()
        {
            // Any provider that is not null must implement IDisposable, otherwise the cast throws
            // InvalidCastException.
            Dispose(true);
        }

        /// <summary>
        /// releases the used providers
        /// </summary>
        /// <param name="disposing">true if called from dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _wizardDataProvider = null;

                if (_xamlLoader != null)
                {
                    ((IDisposable)_xamlLoader).Dispose();
                    _xamlLoader = null;
                }

                if (_wizardComponentProvider != null)
                {
                    ((IDisposable)_wizardComponentProvider).Dispose();
                    _wizardComponentProvider = null;
                }

                if (_wizardConfiguration != null && _wizardConfiguration != WizardConfiguration.Empty)
                {
                    _wizardConfiguration = WizardConfiguration.Empty;
                }

                if (_printingParameters != null && _printingParameters != PrintingParameters.Empty)
                {
                    _printingParameters = PrintingParameters.Empty;
                }

                if (_messageWindowProvider != null)
                {
                    ((IDisposable)_messageWindowProvider).Dispose();
                    _messageWindowProvider = null;
                }

                _localizationProvider = null;
            }

            _disposed = true;
        }

        #endregion IDisposable Support

        /// <summary>
        /// sets the wizard configuration, the printing parameters and the value provider to use
        /// </summary>
        /// <param name="configuration">the wizard configuration</param>
        /// <param name="parameters">the printing parameters</param>
        /// <param name="provider">provides stored values from wizard configuration</param>
        public void Initialize(WizardConfiguration configuration, PrintingParameters parameters, IWizardComponentValueProvider provider)
        {
            _wizardDataProvider = provider;
            // Copies are kept, so changes the caller makes later do not affect pages built from
            // them; null falls back to the empty instances.
            _printingParameters = parameters?.Clone() as PrintingParameters ?? PrintingParameters.Empty;
            _wizardConfiguration = configuration?.Clone() as WizardConfiguration ?? WizardConfiguration.Empty;
        }

        /// <summary>
        /// gets a list of visuals which represents a fixed document
        /// </summary>
        /// <param name="printableArea">the printable area of the drawing visual</param>
        /// <param name="templateFile">path to rdlc template (optional)</param>
        /// <param name="customData">custom data to put into the report</param>
        /// <returns>list of visuals</returns>
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            // create visuals list to return
            var visuals = new List<Visual>();

            // stop if there are no pages configured
            if (_wizardConfiguration?.Pages == null)
            {
                return visuals;
            }

            // get template file
            var path = GetTemplatePath(templateFile);

            // stop if there is no path
            if (string.IsNullOrEmpty(path))
            {
                return visuals;
            }

            // Starts from the printable width so component widths have a reference even if the
            // template does not report its own.
            _initialWidth = printableArea.Width;

            var pageNumber = 1;

            // iterates until all items are printed 
            var container = GetPageContainer(printableArea, path, customData, pageNumber);

            if (container == null)
            {
                return visuals;
            }

            // ActualWidth is only meaningful here because GetPageContainer already measured and
            // arranged the template at the printable size.
            if (!double.IsNaN(container.Content.ActualWidth))
            {
                // apply real width as reference if available
                _initialWidth = container.Content.ActualWidth;
            }

            // A fresh content grid is a shared size scope, so every caption and value column on
            // one page aligns through SharedSizeGroup.
            var grid = GetContentContainer();

            var items = GetPrintingItems(_wizardConfiguration);

            // The free height of the page body is the ActualHeight of the named content control
            // after layout; every item added is subtracted from it.
            double freeArea = container.Content.ActualHeight;

            // Items arrive in report order: each component row, optional blank rows, then a
            // table's header and data rows right after the table's label row.
            foreach (var printItem in items)
            {
                var item = printItem?.Component;

                if (item != null)
                {
                    // The item must be laid out first, otherwise ActualHeight is still zero and
                    // every item would appear to fit.
                    Measure(item);

                    // A page is closed either when the item does not fit into the remaining height
                    // (a result of exactly zero also counts as full) or when the item carries a
                    // forced page break.
                    if (freeArea - item.ActualHeight <= 0 || printItem.PrintingSettings.PageBreakAfter)
                    {
                        // in case the item must break the page, we add the item to the current page at the end
                        if (printItem.PrintingSettings.PageBreakAfter)
                        {
                            // A forced break belongs to the end of the current page, so that item
                            // is placed before the page is closed and is not placed again below.
                            AddContentToGrid(grid, item);
                        }

                        // start next page, since out of free area
                        container.Content.Content = grid;

                        // insert into visual list
                        visuals.Add(container.UserControl);

                        // The page number is counted before the next template is loaded, because
                        // it goes into that page's data context.
                        pageNumber++;

                        // The container only drops its references; the finished page stays alive
                        // in the visuals list.
                        container.Clear();

                        container = GetPageContainer(printableArea, path, customData, pageNumber);

                        // When the template can no longer be loaded the loop stops, and the pages
                        // done so far are still returned with the page count reached.
                        if (container == null)
                        {
                            break;
                        }

                        grid = GetContentContainer();

                        // reset free area
                        freeArea = container.Content.ActualHeight;

                        // The item that opens a new page has its top edge set to zero thickness;
                        // left, right and bottom keep their values.
                        var border = item as Border;
                        if (border != null)
                        {
                            border.BorderThickness = new Thickness(border.BorderThickness.Left, 0, border.BorderThickness.Right, border.BorderThickness.Bottom);
                        }

                        // Only table header and data rows carry a Tag, holding the identifier of
                        // their table, so only tables get their column header repeated on a
                        // continuation page.
                        if (printItem.Component.Tag != null && !printItem.PrintingSettings.PageBreakAfter)
                        {
                            // add header
                            var headerItem = GetHeaderItemForPageBreak(_wizardConfiguration, printItem)?.Component;

                            Measure(headerItem);

                            AddContentToGrid(grid, headerItem);

                            // The repeated header takes up room on the new page before the moved
                            // row is placed.
                            freeArea -= headerItem?.ActualHeight ?? 0;
                        }
                    }

                    // Items with a forced break were already placed on the previous page; all
                    // others go onto the current page.
                    if (!printItem.PrintingSettings.PageBreakAfter)
                    {
                        AddContentToGrid(grid, item);
                    }

                    freeArea -= item.ActualHeight;
                }
            }

            // The container is null only when loading a follow-up page failed; otherwise the last
            // page, even if partly filled, is still emitted.
            if (container != null)
            {
                // add last grid to content
                container.Content.Content = grid;

                // insert into visual list
                visuals.Add(container.UserControl);

                container.Clear();
            }

            // The total is known only after pagination, so it is written afterwards into every
            // page's PrintablePageData; page numbers were set when each page was created.
            SetPageCount(visuals, pageNumber);

            return visuals;
        }

        /// <summary>
        /// adds a content to the report grid in a new row
        /// </summary>
        /// <param name="grid">grid to add content</param>
        /// <param name="content">content to add</param>
        private static void AddContentToGrid(Grid grid, FrameworkElement content)
        {
            if (grid == null || content == null)
            {
                return;
            }

            // Auto height lets each row take exactly the height its content measured to.
            var rowDefinition = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };

            // add another row for next item
            grid.RowDefinitions.Add(rowDefinition);

            // add item with border
            grid.Children.Add(content);

            // set column and row
            Grid.SetColumn(content, 0);

            // The new row is always the last one, so content stacks from top to bottom in the
            // order it is added.
            Grid.SetRow(content, grid.RowDefinitions.Count - 1);
        }

        /// <summary>
        /// creates a border around an element
        /// </summary>
        /// <param name="element">either a control or a framework element</param>
        /// <param name="left">the left border thickness</param>
        /// <param name="top">the top border thickness</param>
        /// <param name="right">the right border thickness</param>
        /// <param name="bottom">the bottom border thickness</param>
        /// <param name="brush">the used brush, default is black</param>
        /// <returns></returns>
        private static FrameworkElement Border(object element, double left = 1, double top = 1, double right = 1, double bottom = 1, Brush brush = null)
        {
            // Casting to UIElement throws InvalidCastException if the element is not a UIElement.
            var border = new Border { BorderThickness = new Thickness(left, top, right, bottom), BorderBrush = brush ?? Brushes.Black, Background = null, Child = (UIElement)element };

            return border;
        }

        /// <summary>
        /// creates a grid which is printed on top of every visual
        /// </summary>
        /// <returns></returns>
        private Grid GetHeaderGrid()
        {
            var grid = new Grid();

            // The shared size groups make the caption column and the value column the same width
            // in every component grid within one page's scope.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), SharedSizeGroup = Resources.Label.Printing_Caption });

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), SharedSizeGroup = Resources.Label.Printing_Value });

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            return grid;
        }

        /// <summary>
        /// creates a grid which is printed on top of every visual
        /// </summary>
        /// <returns></returns>
        private Grid GetTableHeaderGrid(IEnumerable<WizardTableColumnConfiguration> tableConfiguration)
        {
            if (tableConfiguration == null)
            {
                return null;
            }

            var grid = new Grid();

            // Reference equality is used, so the star column goes to the last column object; all
            // others size to content.
            var last = tableConfiguration.LastOrDefault();

            foreach (var item in tableConfiguration)
            {
                if (item == last)
                {
                    // last header fills up the rest of the parent
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
                else
                {
                    // Columns share a size group per column position, so the header and every data
                    // row of a table line up cell by cell on a page.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), SharedSizeGroup = $"{Resources.Label.Printing_TablePrefix}{item.Position}" });
                }
            }

            var row = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };

            grid.RowDefinitions.Add(row);

            return grid;
        }

        /// <summary>
        /// calculates the desired size of an item and arranges it
        /// </summary>
        /// <param name="item">the item</param>
        private static void Measure(object item)
        {
            var element = item as UIElement;

            if (element == null)
            {
                return;
            }

            // Measuring with unbounded space gives the natural size; Arrange then fills
            // ActualWidth and ActualHeight, which the pagination reads.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
        }

        /// <summary>
        /// central pdf settings
        /// </summary>
        /// <param name="item">the control to print</param>
        /// <param name="size">size of PDF</param>
        /// <param name="context">the data context</param>
        private static void Printable(object item, Size size, object context)
        {
            var frameworkElement = item as FrameworkElement;

            if (frameworkElement == null)
            {
                return;
            }

            // BeginInit and EndInit group the size and data context changes so that bindings
            // resolve once against the page data.
            frameworkElement.BeginInit();
            frameworkElement.Width = size.Width;
            frameworkElement.Height = size.Height;
            frameworkElement.DataContext = context;
            frameworkElement.EndInit();

            // The layout pass has to finish here so the named content control reports its real
            // width and height before items are placed.
            frameworkElement.Measure(size);
            frameworkElement.Arrange(new Rect(0, 0, size.Width, size.Height));

            frameworkElement.UpdateLayout();
        }

        /// <summary>
        /// calculates label width
        /// </summary>
        /// <returns></returns>
        private double GetLabelWidth()
        {
            // With the default width of 1200 the caption column is limited to 396 DIP.
            return 0.33 * _initialWidth;
        }

        /// <summary>
        /// calculates value width
        /// </summary>
        /// <returns></returns>
        private double GetValueWidth()
        {
            // With the default width of 1200 the value column is limited to 792 DIP; caption and
            // value together use 99 percent of the width.
            return 0.66 * _initialWidth;
        }

        /// <summary>
        /// creates a wizard component
        /// </summary>
        /// <param name="configuration">the component configuration</param>
        /// <returns>a layout with the visual</returns>
        private Grid CreateComponentLayout(WizardComponentConfiguration configuration)
        {
            Grid grid;

            // A null result means the component does not appear in the report at all.
            if (configuration == null || !configuration.IsPrintable())
            {
                return null;
            }

            grid = GetHeaderGrid();

            var translationLabel = (FrameworkElement)_wizardComponentProvider.CreateLabelComponent(configuration);

            if (translationLabel != null)
            {
                translationLabel.HorizontalAlignment = HorizontalAlignment.Left;

                grid.Children.Add(translationLabel);

                Grid.SetColumn(translationLabel, 0);
                Grid.SetRow(translationLabel, 0);

                // Label and table captions have no value beside them and may span both columns up
                // to the full page width.
                if (configuration.Type == WizardControlTypes.Label || configuration.Type == WizardControlTypes.Table)
                {
                    // label uses the whole width
                    translationLabel.MaxWidth = _initialWidth;
                    Grid.SetColumnSpan(translationLabel, grid.ColumnDefinitions.Count);
                }
                else
                {
                    translationLabel.MaxWidth = GetLabelWidth();
                }
            }

            // create the value with regard to the configuration
            var control = (FrameworkElement)_wizardComponentProvider.CreateControlComponentForPrinting(configuration, GetModelValue(configuration));

            // Without a value control the caption alone still forms a row.
            if (control == null)
            {
                return grid;
            }

            // The value's margins are subtracted so the control plus its margins stays within the
            // value share, e.g. 792 - (5 + 5) = 782.
            control.MaxWidth = GetValueWidth() - (control.Margin.Left + control.Margin.Right);

            grid.Children.Add(control);

            Grid.SetColumn(control, 1);
            Grid.SetRow(control, 0);

            return grid;
        }

        /// <summary>
        /// creates a printing item list for special printing processes of pages configuration
        /// </summary>
        /// <param name="configuration">configuration to get printable items from</param>
        /// <returns>list of printable items</returns>
        private List<PrintingItem> GetPrintingItems(WizardConfiguration configuration)
        {
            var printItems = new List<PrintingItem>();

            if (configuration?.Pages == null)
            {
                return printItems;
            }

            // get page break after from last page
            var lastPage = configuration.Pages.LastOrDefault();

            foreach (var page in configuration.Pages)
            {
                if (page?.Components == null || !page.IsPrintable())
                {
                    continue;
                }

                // get page break after from last component
                var lastComponent = page.Components.LastOrDefault();

                foreach (var component in page.Components)
                {
                    if (component != null && component.IsPrintable())
                    {
                        // omit if empty
                        if (component.PrintingSettings.OmitIfEmpty && string.IsNullOrEmpty(component.Value))
                        {
                            continue;
                        }

                        // clone printing component
                        var cloneComponent = component.Clone() as WizardComponentConfiguration;

                        // Prefixing the page position keeps identifiers distinct when the same
                        // component identifier appears on several pages, e.g. page 2 and component
                        // "A" give "2_A".
                        cloneComponent.Identifier = $"{page.Position}_{component.Identifier}";

                        cloneComponent.IsEditable = false;

                        // The last component of every page overrides its own setting: it always
                        // breaks after it, except on the final page, where it never does.
                        if (component == lastComponent)
                        {
                            // last wizard page item never has page break
                            cloneComponent.PrintingSettings.PageBreakAfter = page != lastPage;
                        }

                        var control = CreateComponentLayout(cloneComponent);

                        if (control != null)
                        {
                            printItems.Add(new PrintingItem(control, cloneComponent.PrintingSettings));

                            // A blank line is never added after the last component of a page, so
                            // no empty row is left before a page break.
                            if (component.PrintingSettings.BlankLineAfter && component != lastComponent)
                            {
                                var blankLineComponent = new WizardComponentConfiguration
                                {
                                    Type = WizardControlTypes.Text,
                                    HeadingLevel = HeadingLevels.Header,
                                    Caption = string.Empty,
                                    Value = string.Empty
                                };

                                var blankLineControl = CreateComponentLayout(blankLineComponent);

                                if (blankLineControl == null)
                                {
                                    continue;
                                }

                                printItems.Add(new PrintingItem(blankLineControl, blankLineComponent.PrintingSettings));
                            }

                            // The table's label row comes first; its header and data rows follow
                            // right after it.
                            if (component.Type == WizardControlTypes.Table)
                            {
                                var tableItems = GetPrintingItems(component as WizardTableConfiguration);

                                if (component == lastComponent && tableItems.Count > 0)
                                {
                                    printItems[printItems.Count - 1].PrintingSettings.PageBreakAfter = false;
                                    tableItems[tableItems.Count - 1].PrintingSettings.PageBreakAfter = page != lastPage;
                                }

                                printItems.AddRange(tableItems);
                            }
                        }
                    }
                }
            }

            return printItems;
        }

        /// <summary>
        /// gets the model value from component configuration
        /// </summary>
        /// <param name="configuration">the component configuration</param>
        /// <returns>a value for component</returns>
        private object GetModelValue(WizardComponentConfiguration configuration)
        {
            if (configuration == null)
            {
                return string.Empty;
            }

            var rawValue = configuration.Value;

            return GetModelValue(configuration, rawValue);
        }

        /// <summary>
        /// gets model value from wizard table cell or wizard table configuration
        /// </summary>
        /// <param name="columnConfiguration">the column configuration of the utilized column</param>
        /// <param name="cell">the cell</param>
        /// <returns></returns>
        private object GetModelValue(WizardTableColumnConfiguration columnConfiguration, WizardTableCell cell)
        {
            if (columnConfiguration == null || cell == null)
            {
                return string.Empty;
            }

            var rawValue = cell.Value;

            return GetModelValue(columnConfiguration, rawValue);
        }

        /// <summary>
        /// converts raw value to model value
        /// </summary>
        /// <param name="configuration">the configuration to use</param>
        /// <param name="rawValue">the data to convert</param>
        /// <returns></returns>
        private object GetModelValue(WizardComponentConfiguration configuration, string rawValue)
        {
            if (configuration == null)
            {
                return string.Empty;
            }

            // cast to determine the type of component
            switch (configuration.Type)
            {
                // DateTime, CheckBox, DropDown and Numeric values are decoded from the stored
                // string; all other types are passed on as the raw string.
                case WizardControlTypes.DateTime:
                    // get datetime is a component specific method
                    return _wizardDataProvider.DecodeToDateTime(rawValue);

                case WizardControlTypes.CheckBox:
                    // get bool value is a component specific method
                    return _wizardDataProvider.DecodeToBoolean(rawValue);

                case WizardControlTypes.DropDown:
                    // get possible values from component to pick the model value
                    var possibleValuesContainer = configuration as IPossibleValuesContainer;

                    // A drop-down configuration without a possible values list has no model value.
                    if (possibleValuesContainer == null)
                    {
                        // stop
                        return null;
                    }
                    return _wizardDataProvider.GetValueById(rawValue, possibleValuesContainer.PossibleValues);

                case WizardControlTypes.Numeric:
                    // get double value is a component specific method
                    return _wizardDataProvider.DecodeToDouble(rawValue);

                case WizardControlTypes.Table:
                case WizardControlTypes.FileChooser:
                    // nothing to do here
                    break;

                default:
                    break;
            }
            // return model directly
            return rawValue;
        }

        /// <summary>
        /// check if template path is usable
        /// </summary>
        /// <param name="path">the path to check</param>
        /// <returns>true if path is usable, otherwise false</returns>
        private bool ValidateTemplatePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            else
            {
                try
                {
                    // A template counts as usable only if it loads as a UserControl and holds a
                    // ContentControl with the page design name; load errors are logged and treated
                    // as unusable.
                    var content = _xamlLoader.Load(path) as UserControl;

                    if (content == null)
                    {
                        return false;
                    }
                    else
                    {
                        var contentControl = content.FindName(Resources.Names.Print_PageDesign_Name) as ContentControl;
                        if (contentControl != null)
                        {
                            // everything seems to be perfect
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// gets the contents of the RDLC from template file
        /// </summary>
        /// <param name="path">path to file</param>
        /// <returns>empty string is template cannot be returned</returns>
        private string GetTemplateContent(string path)
        {
            // Returns the file's text, not its path; a missing file or read error yields an empty
            // string.
            if (!_fileSystem.File.Exists(path))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    using (var sr = new System.IO.StreamReader(path))
                    {
                        return sr.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e.ToString());
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// loads xaml file which holds the corresponding design
        /// </summary>
        /// <param name="path">the location</param>
        /// <returns>loaded content or null</returns>
        private UserControl GetTemplateDesign(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // Each call loads a new instance, so every page gets its own visual tree.
            return _xamlLoader.Load(path) as UserControl;
        }

        /// <summary>
        /// setting page count to visual objects
        /// </summary>
        /// <param name="visuals">all visuals</param>
        /// <param name="numberOfPages">the number of pages</param>
        private void SetPageCount(List<Visual> visuals, int numberOfPages)
        {
            if (visuals == null)
            {
                return;
            }

            foreach (var visual in visuals)
            {
                var control = visual as Control;
                if (control != null)
                {
                    // Only pages built from a template carry PrintablePageData; anything else is
                    // left as it is.
                    var container = control.DataContext as PrintablePageData;

                    if (container != null)
                    {
                        container.TotalPages = numberOfPages;
                    }
                }
            }
        }

        /// <summary>
        /// configures a rectangular container which is a visual
        /// </summary>
        /// <param name="printableArea">the printable area</param>
        /// <param name="path">the template path</param>
        /// <param name="customInfo">custom info displayed on page</param>
        /// <param name="pageNumber">the current page number</param>
        /// <returns>corresponding container</returns>
        private PrintableDisposablesContainer GetPageContainer(Size printableArea, string path, string customInfo, int pageNumber)
        {
            var userControl = GetTemplateDesign(path);

            if (userControl == null)
            {
                return null;
            }

            // The named content control is where the page body goes; without it the template
            // cannot take items.
            var content = userControl.FindName(Resources.Names.Print_PageDesign_Name) as ContentControl;

            if (content == null)
            {
                return null;
            }

            PrintablePageData dataContext = GetPrintableDataContext(pageNumber, customInfo);

            Printable(userControl, printableArea, dataContext);

            return new PrintableDisposablesContainer { UserControl = userControl, Content = content };
        }

        /// <summary>
        /// gets printable data context
        /// </summary>
        /// <param name="pageNumber">the current page number</param>
        /// <param name="customInfo">custom info displayed on page</param>
        /// <returns>printable data context</returns>
        private PrintablePageData GetPrintableDataContext(int pageNumber, string customInfo)
        {
            var obj = new PrintablePageData();
            obj.PageNumber = pageNumber;

            obj.CustomInfo = customInfo;
            // Lets the template show first-page-only content.
            obj.IsFirstPage = (obj.PageNumber == 1);

            // Without printing parameters the page shows only number, custom info and first page
            // flag.
            if (_printingParameters == null)
            {
                return obj;
            }

            obj.DriveName = _printingParameters.DriveName;
            obj.DriveModel = _printingParameters.DriveModel;
            obj.DriveType = _printingParameters.DriveType;
            obj.DriveSerial = _printingParameters.DriveSerial;
            obj.DriveUserVersion = _printingParameters.DriveUserVersion;
            obj.ReportName = _printingParameters.ReportName;
            obj.PrintDate = _printingParameters.PrintDate;

            return obj;
        }

        /// <summary>
        /// gets a list of all printable items
        /// </summary>
        /// <param name="tableConfiguration">table configuration</param>
        /// <returns>list of printable items</returns>
        private List<PrintingItem> GetPrintingItems(WizardTableConfiguration tableConfiguration)
        {
            var printItems = new List<PrintingItem>();

            // check if printable
            if (tableConfiguration == null || tableConfiguration.Columns == null || tableConfiguration.Columns.Count == 0)
            {
                return printItems;
            }

            if (!tableConfiguration.IsPrintable())
            {
                return printItems;
            }

            // Columns without a caption are not printed at all, and the remaining ones keep the
            // order of their position.
            var list = tableConfiguration.Columns.Where(x => !string.IsNullOrEmpty(x?.Caption)).OrderBy(x => x.Position).ToList();

            // Each column gets an equal share, e.g. 1200 DIP and 4 columns give (1200 - 1) / 4 =
            // 299.75.
            var maxWidth = (_initialWidth - 1) / list.Count;

            // create a header
            var header = CreateTableHeader(list, maxWidth);

            if (header == null)
            {
                return printItems;
            }

            // The table identifier in Tag marks the header and rows as belonging to this table,
            // which the pagination uses to repeat the header.
            header.Component.Tag = tableConfiguration.Identifier;

            // first item is header
            printItems.Add(header);

            // Without decoded rows the table prints as a header only.
            var rowValues = _wizardDataProvider.DecodeTableValue(tableConfiguration);

            if (rowValues == null)
            {
                return printItems;
            }

            // other items are table cells
            foreach (var rowValue in rowValues)
            {
                // Null rows and rows whose layout could not be built are skipped without a
                // placeholder.
                if (rowValue == null)
                {
                    continue;
                }

                var item = CreateTableItem(list, maxWidth, rowValue);

                if (item == null)
                {
                    continue;
                }

                item.Component.Tag = tableConfiguration.Identifier;

                printItems.Add(item);
            }

            return printItems;
        }

        /// <summary>
        /// creates the header item of a table
        /// </summary>
        /// <param name="tableConfiguration">table configuration</param>
        /// <returns>the printable header item or null</returns>
        private PrintingItem CreateTableHeaderItem(WizardTableConfiguration tableConfiguration)
        {
            // Uses the same column filter and width rule as the first header, so a repeated header
            // lines up with the rows below it.
            var list = tableConfiguration.Columns.Where(x => !string.IsNullOrEmpty(x?.Caption)).OrderBy(x => x.Position).ToList();

            var maxWidth = (_initialWidth - 1) / list.Count;

            var header = CreateTableHeader(list, maxWidth);

            if (header == null)
            {
                return null;
            }

            header.Component.Tag = tableConfiguration.Identifier;

            return header;
        }

        /// <summary>
        /// creates table item
        /// </summary>
        /// <param name="list">the list of column configurations</param>
        /// <param name="maxWidth">the max width for each component</param>
        /// <param name="rowValue">the row values to computing one item</param>
        /// <returns>a printable item</returns>
        private PrintingItem CreateTableItem(List<WizardTableColumnConfiguration> list, double maxWidth, WizardTableRowValues rowValue)
        {
            return CreateLayout(list, maxWidth, item =>
            {
                // neither label nor value do have specific printing settings
                var columnConfigurationHeader = item.Clone() as WizardTableColumnConfiguration;

                // Each printed cell gets its own identifier so the cells do not share the column's
                // identifier.
                columnConfigurationHeader.Identifier = $"{Resources.Label.Printing_TablePrefix}{Guid.NewGuid():N}";

                columnConfigurationHeader.IsEditable = false;

                // The cell is looked up with the original column configuration, not the copy with
                // the changed identifier.
                var cell = _wizardDataProvider.GetCellByColumn(rowValue, item);

                var modelValue = GetModelValue(item, cell);

                return (FrameworkElement)_wizardComponentProvider.CreateControlComponentForPrinting(columnConfigurationHeader, modelValue);
            });
        }

        /// <summary>
        /// creates table header
        /// </summary>
        /// <param name="list">the list of column configurations</param>
        /// <param name="maxWidth">the max width for each component</param>
        /// <returns>a printable item</returns>
        private PrintingItem CreateTableHeader(List<WizardTableColumnConfiguration> list, double maxWidth)
        {
            return CreateLayout(list, maxWidth, item =>
            {
                // neither label nor value do have specific printing settings
                var columnConfigurationHeader = item.Clone() as WizardTableColumnConfiguration;

                columnConfigurationHeader.Identifier = $"{Resources.Label.Printing_TablePrefix}{Guid.NewGuid():N}";

                columnConfigurationHeader.IsEditable = false;

                // As Text type, the header shows the column caption as plain text whatever the
                // column's own type is.
                columnConfigurationHeader.Type = WizardControlTypes.Text;

                return (FrameworkElement)_wizardComponentProvider.CreateLabelComponent(columnConfigurationHeader);
            }, true);
        }

        /// <summary>
        /// creates a printing layout
        /// </summary>
        /// <param name="list">the list of column configurations</param>
        /// <param name="maxWidth">the max width for each component</param>
        /// <param name="func">the function to use</param>
        /// <param name="isHeader">true for header row, otherwise false</param>
        /// <returns>a printable item</returns>
        private PrintingItem CreateLayout(List<WizardTableColumnConfiguration> list, double maxWidth, Func<WizardTableColumnConfiguration, FrameworkElement> func, bool isHeader = false)
        {
            if (func == null)
            {
                return null;
            }

            var grid = GetTableHeaderGrid(list);

            if (grid == null)
            {
                return null;
            }

            for (int i = 0; i < list.Count; i++)
            {
                // configuration of utilized column
                var column = list[i];

                if (column != null)
                {
                    // create content generically
                    var content = func(column);

                    if (content != null)
                    {
                        // The 5 DIP margin sits inside the cell, so the text keeps a gap from the
                        // cell borders.
                        content.Margin = new Thickness(5);
                        content.MaxWidth = maxWidth;

                        // Every cell but the last draws a right edge only; these are the inner
                        // column lines.
                        var element = Border(content, 0, 0, i == list.Count - 1 ? 0 : 1, 0);

                        Grid.SetColumn(element, i);
                        Grid.SetRow(element, 0);

                        grid.Children.Add(element);
                    }
                }
            }

            // The outer border draws left, right and bottom for every row, but a top edge only for
            // the header, so stacked rows share one line between them instead of doubling it.
            // Table rows never force a page break.
            return new PrintingItem(Border(grid, 1, isHeader ? 1 : 0, 1, 1), _pageBreakwizardPrintingSettings);
        }

        /// <summary>
        /// getting the template to use - error handling
        /// </summary>
        /// <param name="templateFile">template file given by MPC</param>
        /// <returns>valid template or empty string</returns>
        private string GetTemplatePath(string templateFile)
        {
            string path = string.Empty;

            // use the given file if the configuration defines no template
            if (string.IsNullOrEmpty(_wizardConfiguration?.PrintTemplate))
            {
                path = GetTemplateContent(templateFile);
            }
            else if (ValidateTemplatePath(_wizardConfiguration?.PrintTemplate))
            {
                path = _wizardConfiguration.PrintTemplate;
            }
            else
            {
                var translation = _localizationProvider.GetTranslation("TranslationPrintNoDefinedTemplate");

                var result = _messageWindowProvider.ShowDialog(translation, "", System.Windows.MessageBoxButton.YesNo);

                // Answering No cancels printing; GetVisuals then returns no pages.
                if (result == MessageBoxResult.No)
                {
                    return string.Empty;
                }

                path = GetTemplateContent(templateFile);
            }

            // check if template is usable
            if (!ValidateTemplatePath(path))
            {
                return string.Empty;
            }

            return path;
        }

        /// <summary>
        /// get header item to show up on every new page due to page break
        /// </summary>
        /// <param name="configuration">the configuration</param>
        /// <param name="originalPrintingItem">the original printing item</param>
        /// <returns>a header layout</returns>
        private PrintingItem GetHeaderItemForPageBreak(WizardConfiguration configuration, PrintingItem originalPrintingItem)
        {
            foreach (var page in configuration.Pages)
            {
                if (page?.Components == null || !page.IsPrintable())
                {
                    continue;
                }

                foreach (var component in page.Components)
                {
                    if (component != null && component.IsPrintable() && component.Type == WizardControlTypes.Table)
                    {
                        // Tag holds the identifier of the stored table configuration, so the match
                        // is made against the unprefixed component identifier.
                        if ((component.Identifier as string) == originalPrintingItem.Component.Tag as string)
                        {
                            return CreateTableHeaderItem(component as WizardTableConfiguration);
                        }
                    }
                }
            }

            // Null means no repeated header; AddContentToGrid ignores a null element.
            return null;
        }

        /// <summary>
        /// gets container for content and footer/header
        /// </summary>
        /// <returns>pure grid object</returns>
        private Grid GetContentContainer()
        {
            var grid = new Grid();
            // The shared size scope sits on the page grid, so column alignment applies only within
            // one page.
            Grid.SetIsSharedSizeScope(grid, true);

            // The single column fills the page body but never grows past the reference width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = _initialWidth });

            return grid;
        }
    }
}

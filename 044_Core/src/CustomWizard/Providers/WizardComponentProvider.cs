/*
 * Builds WPF elements for wizard fields from configuration objects. It makes editable controls
 * bound two-way to the property named by each field's identifier, read-only text blocks for
 * printing, caption labels, and DataGrid tables with typed columns. Each public factory switches
 * on the configured control type and hands off to a private builder. Most builders go through
 * CreateTableControlAndSetControlledValues, which names the control, sets IsEnabled and optionally
 * binds one dependency property through CreateBinding. Styles come from the injected styles
 * provider and captions pass through TryToTranslate. Dispose disposes and clears the styles
 * provider, so every style-reading factory depends on being called before Dispose.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using ActiproSoftware.Windows.Controls.Editors;

using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.CustomWizard.Views.Converters;
using Core.Lib.Interface;
using Core.Lib.Localization;

namespace Core.CustomWizard.Providers
{
    internal class WizardComponentProvider : IWizardComponentProvider, IDisposable
    {
        #region ========== Fields ==========

        /// <summary>
        /// Guards Dispose(bool) so the cleanup body runs at most once.
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// Not readonly because Dispose disposes this provider and sets the field to null.
        /// </summary>
        private IWizardStylesProvider _stylesProvider;
        /// <summary>
        /// Used only by FileChooser_Click to show the file dialog. Dispose leaves it untouched.
        /// </summary>
        private readonly IFolderManager _folderManager;
        /// <summary>
        /// Read by TryToTranslate. Dispose sets it to null.
        /// </summary>
        private LocalizationProvider _LocalizationProvider;

        #endregion ====================



        #region ========== Constants ==========

        #endregion ====================



        #region ========== Constructors ==========

        /// <summary>
        /// Stores the three dependencies as given, with no null checks, so a null argument only
        /// surfaces when a factory or TryToTranslate first uses it.
        /// </summary>
        public WizardComponentProvider(LocalizationProvider localizationProvider, IWizardStylesProvider stylesProvider, IFolderManager folderManager)
        {
            _stylesProvider = stylesProvider;
            _LocalizationProvider = localizationProvider;
            _folderManager = folderManager;
        }

        #endregion ====================



        #region ========== Events ==========

        #endregion ====================



        #region ========== IWizardComponentProvider Implementation ==========

        public Binding CreateBinding(string propertyPath)
        {
            // Returns null for a null or empty path, so every caller checks the result before
            // SetBinding.
            if (string.IsNullOrEmpty(propertyPath))
                return null;

            // No Source is set, so the path resolves against the element's DataContext.
            // PropertyChanged pushes each edit, such as each keystroke in a TextBox, to the source
            // at once. Both validation flags surface errors from INotifyDataErrorInfo and
            // IDataErrorInfo sources.
            return new Binding()
            {
                Path = new PropertyPath(propertyPath),
                Mode = BindingMode.TwoWay,
                ValidatesOnNotifyDataErrors = true,
                ValidatesOnDataErrors = true,
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
        }


        public FrameworkElement CreateControlComponent(WizardComponentConfiguration configuration)
        {
            // A null configuration falls to Label and yields null. Label and Table give no control
            // here because captions come from CreateLabelComponent and tables from CreateTable.
            // Values not listed reach the final null.
            switch (configuration?.Type ?? WizardControlTypes.Label)
            {
                case WizardControlTypes.Numeric: return CreateDoubleEditBox(configuration);
                case WizardControlTypes.Text: return CreateTextBox(configuration);
                case WizardControlTypes.Story: return CreateTextBoxStory(configuration);
                case WizardControlTypes.CheckBox: return CreateCheckBox(configuration);
                case WizardControlTypes.Label: return null;
                case WizardControlTypes.DateTime: return CreateDateTimeEditBox(configuration);
                case WizardControlTypes.FileChooser: return CreateFileChooser(configuration);
                case WizardControlTypes.DropDown: return CreateDropDown(configuration);
                case WizardControlTypes.Table: return null;
            }
            return null;
        }

        public FrameworkElement CreateControlComponentForPrinting(WizardComponentConfiguration configuration, object value)
        {
            // Returns early on null, so the ?. and ?? in the switch never take effect here.
            if (configuration == null)
                return null;

            switch (configuration?.Type ?? WizardControlTypes.Label)
            {
                case WizardControlTypes.Numeric: return CreateNumericForPrinting(configuration, value);
                // These five types print the raw value through ToString with no formatting, so a
                // drop-down or file chooser prints whatever object or path string it was given.
                case WizardControlTypes.Text:
                case WizardControlTypes.Label:
                case WizardControlTypes.Story:
                case WizardControlTypes.FileChooser:
                case WizardControlTypes.DropDown: return CreateTextForPrinting(configuration, value);
                // Table falls through to null, so printed tables need their own rendering path.
                case WizardControlTypes.CheckBox: return CreateCheckBoxForPrinting(configuration, value);
                case WizardControlTypes.DateTime: return CreateDateTimeForPrinting(configuration, value);
                case WizardControlTypes.Table: return null;
            }
            return null;
        }

        public FrameworkElement CreateLabelComponent(WizardComponentConfiguration configuration)
        {
            if (configuration == null)
                return null;

            // CheckBox returns null because CreateCheckbox already places the caption beside the
            // box. For every other listed type the result can still be null when Caption is empty.
            switch (configuration?.Type ?? WizardControlTypes.Label)
            {
                case WizardControlTypes.Numeric: return CreateLabelWithValue(configuration);
                case WizardControlTypes.Text: return CreateLabelWithValue(configuration);
                case WizardControlTypes.Story: return CreateLabelWithValue(configuration);
                case WizardControlTypes.CheckBox: return null;
                case WizardControlTypes.Label: return CreateLabelWithValue(configuration);
                case WizardControlTypes.DateTime: return CreateLabelWithValue(configuration);
                case WizardControlTypes.Table: return CreateLabelWithValue(configuration);
                case WizardControlTypes.FileChooser: return CreateLabelWithValue(configuration);
                case WizardControlTypes.DropDown: return CreateLabelWithValue(configuration);
            }
            return null;
        }
        public TextBlock CreateStarLabel(WizardComponentConfiguration configuration)
        {
            // A null configuration falls back to the Normal heading style. The Empty instance is
            // not filtered here, unlike in the other factories.
            return new TextBlock()
            {
                Text = "*",
                VerticalAlignment = VerticalAlignment.Center,
                Style = _stylesProvider.GetTextBlockStyle(configuration?.HeadingLevel ?? HeadingLevels.Normal),
            };
        }

        public FrameworkElement CreateTable(WizardTableConfiguration configuration)
        {
            if (configuration == null)
                return null;

            // Example with 3 configured columns: MinWidth is 80 * 3 = 240, MinHeight is 5 * 24 =
            // 120, and each column is capped at 250.
            var defualtWidth = 80;
            var maxColumnWidth = 250;
            var rowHeight = 24;
            #region === Create Table ===
            // Binds the grid's ItemsSource two-way to the table identifier. Returns null for a
            // null or Empty configuration, and then no ScrollViewer is built.
            var table = CreateTableControlAndSetControlledValues<DataGrid>(configuration, DataGrid.ItemsSourceProperty);
            if (table == null)
                return null;

            #region --- table initial properties ---

            table.Margin = new Thickness(5);
            // Columns come only from configuration below. Auto-generation would add a column for
            // every row property.
            table.AutoGenerateColumns = false;

            table.HeadersVisibility = DataGridHeadersVisibility.Column;
            table.SelectionMode = DataGridSelectionMode.Single;

            // Rows cannot be added or removed from the grid, so the bound collection changes only
            // through the view model.
            table.CanUserAddRows = false;
            table.CanUserDeleteRows = false;

            table.CanUserReorderColumns = false;
            table.CanUserSortColumns = true;
            table.CanUserResizeColumns = true;

            table.EnableColumnVirtualization = true;
            table.EnableRowVirtualization = true;

            table.MinRowHeight = rowHeight;  // Min row height
            // MinHeight keeps room for five rows even when the collection is empty.
            table.MinHeight = 5 * rowHeight; // Min of 5 rows will show

            if (configuration.Columns != null)
                table.MinWidth = defualtWidth * configuration.Columns.Count;
            #endregion

            #region --- create columns ---

            if (configuration.Columns != null)
            {
                foreach (var columnConfig in configuration.Columns)
                {
                    var column = CreateTableColumn(columnConfig);
                    // Columns with no caption, or of type FileChooser or Table, come back null and
                    // are left out.
                    if (column == null)
                        continue;

                    column.MaxWidth = maxColumnWidth;

                    table.Columns.Add(column);
                }
            }
            #endregion

            #endregion

            #region === Create ScroolViewer ===
            // CanContentScroll makes the viewer scroll by logical item rather than by pixel. The
            // vertical bar is fixed to Auto, while the horizontal bar is bound below.
            var scroll = new ScrollViewer
            {
                Content = table,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                CanContentScroll = true,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
            };

            // The horizontal bar's visibility is bound to the same identifier path as the table's
            // items. CollectionToScrollbarVisibility turns that value into a ScrollBarVisibility.
            var barVisibilityBinding = new Binding(configuration.Identifier)
            {
                Converter = new CollectionToScrollbarVisibility(),
            };
            var binding = barVisibilityBinding;

            scroll.SetBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty, binding);
            #endregion


            return scroll;
        }

        #endregion ====================



        #region ========== Disposing ==========

        public void Dispose()
        {
            // Dispose(bool) is only ever called with true from here.
            Dispose(disposing: true);
        }
        public string TryToTranslate(string text)
        {
            // Null or empty text is returned as is. Text starting with Resources.SystemMessage
            // (ignoring case) is looked up under KeyOfSystemMessage followed by the full text,
            // prefix included. The result is cast to string, and all other text passes through
            // unchanged.
            if (string.IsNullOrEmpty(text))
                return text;
            else if (text.StartsWith(Resources.SystemMessage, StringComparison.OrdinalIgnoreCase))
                return (string)(_LocalizationProvider.GetTranslation(Resources.KeyOfSystemMessage + text));
            else
                return text;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disposes the styles provider it was handed, so that instance cannot be
                    // shared with anything that outlives this provider.
                    if (_stylesProvider != null)
                    {
                        _stylesProvider.Dispose();
                        _stylesProvider = null;
                    }

                    _LocalizationProvider = null;
                }

                _isDisposed = true;
            }
        }

        #endregion ====================



        #region ========== Helpers ==========

        private static Grid createFileImport()
        {
            // Column 0 sizes to its content and column 1 takes the remaining width. CreateCheckbox
            // puts the box in column 0 and the caption in column 1.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            return grid;
        }

        private static Thickness getErrorMargin(WizardComponentConfiguration configuration)
        {
            double top = 5;
            double errorDist = 8;

            // A null configuration gets a uniform margin of 5.
            if (configuration == null)
            {
                return new Thickness(5);
            }

            // Example: Header gives 5 + 2 * 8 = 21, SubHeader gives 5 + 8 = 13, and any other
            // level stays 5.
            if (configuration.HeadingLevel == HeadingLevels.Header)
                top += (2 * errorDist);
            else if (configuration.HeadingLevel == HeadingLevels.SubHeader)
                top += errorDist;

            // The computed value is the first Thickness argument, which WPF uses as the left
            // margin. The other three sides are 5.
            return new Thickness(top, 5, 5, 5);
        }

        private void FileChooser_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens before anything else. A null or empty result, as on cancel, leaves
            // the text box unchanged.
            var currentpath = _folderManager.OpenFileDialog();
            var grid = (sender as Button)?.Parent as Grid;
            if (string.IsNullOrEmpty(currentpath))
                return;

            // Looks up the first TextBox among the button's Grid siblings, which is the one
            // CreateFileChooser put in column 0.
            var textBox = grid?.Children.OfType<TextBox>().FirstOrDefault();
            if (textBox != null)
            {
                // IsReadOnly only blocks typing. Setting Text in code still flows through the
                // two-way PropertyChanged binding to the source.
                textBox.Text = currentpath;
            }
        }

        private FrameworkElement CreateCheckBoxForPrinting(WizardComponentConfiguration configuration, object value)
        {
            // No property is passed, so the box is not bound. The printed state comes only from
            // value.
            var checkbox = CreateTableControlAndSetControlledValues<CheckBox>(configuration);
            if (checkbox == null)
                return null;

            // Only a boxed bool sets the state. Null or any other type prints as unchecked.
            if (value is bool)
                checkbox.IsChecked = ((bool)value);
            else
                checkbox.IsChecked = false;

            return CreateCheckbox(checkbox, configuration);
        }

        private FrameworkElement CreateCheckbox(CheckBox checkbox, WizardComponentConfiguration configuration)
        {
            if (checkbox == null)
                return null;

            checkbox.VerticalAlignment = VerticalAlignment.Center;

            var grid = createFileImport();
            // The margin depends on heading level, so checkboxes line up with other controls of
            // the same level.
            grid.Margin = getErrorMargin(configuration);

            //---------------------------------------------------
            // Add control
            grid.Children.Add(checkbox);
            Grid.SetColumn(checkbox, 0);

            TextBlock textBlock;
            //---------------------------------------------------
            // Add caption
            if (string.IsNullOrEmpty(configuration?.Caption) == false)
            {
                // The caption is added only when non-empty. It wraps inside the star column, so
                // long captions do not widen the grid.
                textBlock = new TextBlock();
                textBlock.Text = TryToTranslate(configuration.Caption);
                textBlock.Margin = new Thickness(5, 0, 0, 0);
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock.Style = _stylesProvider.GetTextBlockStyle(configuration.HeadingLevel);
                textBlock.TextWrapping = TextWrapping.Wrap;
                Grid.SetColumn(textBlock, 1);
                grid.Children.Add(textBlock);
            }

            return grid;
        }

        private T CreateTableControlAndSetControlledValues<T>(WizardComponentConfiguration configuration, DependencyProperty property = null) where T : Control, new()
        {
            // The cast to object makes this a reference comparison with the shared Empty instance,
            // bypassing any == overload. A separate instance with the same contents is not
            // filtered.
            if (configuration == null || (object)configuration == WizardComponentConfiguration.Empty)
                return null;

            //---------------------------------------------------
            //Create control with its name and isEnabled
            var control = new T
            {
                Name = PublicString.SystemChar + configuration.Identifier,
                IsEnabled = configuration.IsEditable,
            };

            //---------------------------------------------------
            // Set dependency property
            if (property != null)
            {
                // CreateBinding returns null for an empty Identifier, so such a control is created
                // but left unbound.
                var binding = CreateBinding(configuration.Identifier);
                if (binding != null)
                    control.SetBinding(property, binding);
            }

            return control;
        }

        private FrameworkElement CreateCheckBox(WizardComponentConfiguration configuration)
        {
            // IsChecked is bound two-way, unlike the printing variant, which sets it once.
            var checkbox = CreateTableControlAndSetControlledValues<CheckBox>(configuration, CheckBox.IsCheckedProperty);
            if (checkbox == null)
                return null;

            return CreateCheckbox(checkbox, configuration);
        }

        private Control CreateDateTimeEditBox(WizardComponentConfiguration configuration)
        {
            // The Value property of the editor is bound two-way to the field identifier.
            var editBox = CreateTableControlAndSetControlledValues<DateTimeEditBox>(configuration, DateTimeEditBox.ValueProperty);
            if (editBox != null)
                editBox.Margin = getErrorMargin(configuration);

            return editBox;
        }

        private FrameworkElement CreateDropDown(WizardComponentConfiguration configuration)
        {
            // No property is passed, so both bindings are set below instead of by the helper.
            var combox = CreateTableControlAndSetControlledValues<ComboBox>(configuration);
            if (combox == null)
                return null;

            // The list cannot be typed into, but typing still jumps to a matching item. Each item
            // is shown through its PublicString.DefaultLangProperty member.
            combox.IsTextSearchEnabled = true;
            combox.IsEditable = false;
            combox.DisplayMemberPath = PublicString.DefaultLangProperty;

            Binding bind;
            // Paths are built by plain concatenation with no separator. For example, identifier
            // "Color" binds items to ColorDropDown_ViewModel.Index and the selection to
            // ColorDropDownValueEditWrapperViewModel.Value. The path is never empty here, so the
            // null checks do not trigger.
            bind = CreateBinding(configuration.Identifier + "DropDown_ViewModel.Index");
            if (bind != null)
                combox.SetBinding(ItemsControl.ItemsSourceProperty, bind);

            bind = CreateBinding(configuration.Identifier + "DropDownValueEditWrapperViewModel.Value");
            if (bind != null)
                combox.SetBinding(Selector.SelectedItemProperty, bind);

            combox.Margin = getErrorMargin(configuration);

            return combox;
        }
        private FrameworkElement CreateFileChooser(WizardComponentConfiguration configuration)
        {
            var grid = new Grid();

            var column = new ColumnDefinition();
            // The text box column takes the star share of the width and the button column sizes to
            // its content.
            column.Width = new GridLength(0.8, GridUnitType.Star);
            grid.ColumnDefinitions.Add(column);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var textBox = CreateTableControlAndSetControlledValues<TextBox>(configuration, TextBox.TextProperty);
            if (textBox == null)
                return null;

            textBox.Margin = getErrorMargin(configuration);
            textBox.TextWrapping = TextWrapping.Wrap;
            // The path is read-only for typing, so it changes only through FileChooser_Click.
            textBox.IsReadOnly = true;

            Grid.SetRow(textBox, 0);
            Grid.SetColumn(textBox, 0);
            grid.Children.Add(textBox);

            // No null check is needed because the text box check above already rejected null and
            // Empty configurations, and this call tests the same ones.
            var button = CreateTableControlAndSetControlledValues<Button>(configuration);
            button.Content = PublicString.SelectFileAndFolder;
            // The handler finds the text box through the button's Parent, so the button and text
            // box must stay in the same Grid.
            button.Click += FileChooser_Click;

            Grid.SetRow(button, 1);
            Grid.SetColumn(button, 1);
            grid.Children.Add(button);

            return grid;
        }
        private FrameworkElement CreateNumericForPrinting(WizardComponentConfiguration configuration, object value)
        {
            // Called without a value, so the block starts with empty text. That empty text is what
            // prints when value is not a double.
            var textBlock = CreateTextForPrinting(configuration);
            if (textBlock == null)
                return null;

            // Only a boxed double matches. A boxed int such as 5 gives null here and prints as
            // empty.
            var number = value as double?;
            if (number.HasValue == false)
                return textBlock;

            string format;
            // An empty format string formats like "G" in the current culture. Example: 1234.5 with
            // "N2" gives "1,234.50" under en-US.
            if (string.IsNullOrEmpty(configuration.Format))
                format = string.Empty;
            else
                format = configuration.Format;

            // An invalid format string throws, and the fallback prints the configured Value
            // instead of the number.
            try
            {
                textBlock.Text = number.Value.ToString(format);
            }
            catch
            {
                textBlock.Text = configuration.Value ?? string.Empty;
            }

            return textBlock;
        }

        private FrameworkElement CreateDateTimeForPrinting(WizardComponentConfiguration configuration, object value)
        {
            var textBlock = CreateTextForPrinting(configuration);
            if (textBlock == null)
                return null;

            // Only a boxed DateTime matches. Anything else leaves the block empty.
            var dateTime = value as DateTime?;
            if (dateTime.HasValue == false)
                return textBlock;

            string format;
            // "G" prints the current culture's short date with long time.
            if (string.IsNullOrEmpty(configuration.Format))
                format = "G";
            else
                format = configuration.Format;

            // An invalid custom format throws, and the configured Value is printed instead.
            try
            {
                textBlock.Text = dateTime.Value.ToString(format);
            }
            catch
            {
                textBlock.Text = configuration.Value ?? string.Empty;
            }

            return textBlock;
        }

        private Control CreateDoubleEditBox(WizardComponentConfiguration configuration)
        {
            //Create control and do controlled things
            DoubleEditBox control = CreateTableControlAndSetControlledValues<DoubleEditBox>(configuration, DoubleEditBox.ValueProperty);
            if (control == null)
                return null;

            control.Margin = getErrorMargin(configuration);
            return control;
        }

        private Control CreateTextBoxStory(WizardComponentConfiguration configuration)
        {
            // Starts from the single-line text box, so binding, margin and wrapping match Text
            // fields.
            TextBox textBox = CreateTextBox(configuration) as TextBox;
            if (textBox == null)
                return null;

            // MinHeight 64 keeps the box visibly multi-line, and AcceptsReturn makes Enter insert
            // a new line instead of reaching the default button.
            textBox.MinHeight = 64;
            textBox.AcceptsReturn = true;

            textBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            return textBox;
        }

        private Control CreateTextBox(WizardComponentConfiguration configuration)
        {
            //Create control and do controlled things
            TextBox textBox = CreateTableControlAndSetControlledValues<TextBox>(configuration, TextBox.TextProperty);
            if (textBox == null)
                return null;

            textBox.Margin = getErrorMargin(configuration);
            textBox.TextWrapping = TextWrapping.Wrap;

            return textBox;
        }

        /// <summary>
        /// column for list
        /// </summary>
        private DataGridColumn CreateTableColumn(WizardTableColumnConfiguration configuration)
        {
            // A null configuration falls to Label, and the helper then returns null for the
            // missing caption. FileChooser and Table have no column builder, so they return null.
            switch (configuration?.Type ?? WizardControlTypes.Label)
            {
                case WizardControlTypes.Numeric: return CreateNumbericTableColumn(configuration);
                case WizardControlTypes.Text:
                case WizardControlTypes.Story: return CreateTextTableColumn(configuration);
                case WizardControlTypes.CheckBox: return CreateCheckBoxTableColumn(configuration);
                case WizardControlTypes.Label:
                    {
                        // Label columns are forced read-only after the helper sets IsReadOnly from
                        // IsEditable.
                        var column = CreateTextTableColumn(configuration);
                        if (column != null)
                            column.IsReadOnly = true;
                        return column;
                    }
                case WizardControlTypes.DateTime: return CreateDateTimeTableColumn(configuration);
                case WizardControlTypes.DropDown: return CreateDropDownTableColumn(configuration);
            }
            return null;
        }
        private T createTableColumn<T>(WizardTableColumnConfiguration configuration) where T : DataGridColumn, new()
        {
            // A column without a caption is dropped, even if it has an identifier.
            if (string.IsNullOrEmpty(configuration?.Caption))
                return null;

            var column = new T();

            column.IsReadOnly = !configuration.IsEditable;
            // Auto width sizes to the header and cells. CreateTable then caps it at 250.
            column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);

            column.Header = TryToTranslate(configuration.Caption);
            column.HeaderStyle = _stylesProvider.GetDataGridColumnHeaderStyle(configuration.HeadingLevel);
            return column;
        }

        private DataGridCheckBoxColumn CreateCheckBoxTableColumn(WizardTableColumnConfiguration configuration)
        {
            var column = createTableColumn<DataGridCheckBoxColumn>(configuration);
            if (column == null)
                return null;

            // Null when Identifier is empty, which leaves the column without a binding.
            column.Binding = CreateBinding(configuration.Identifier);

            column.CellStyle = _stylesProvider.GetDataGridCellStyle(configuration.HeadingLevel);

            return column;
        }

        private DataGridTemplateColumn CreateDateTimeTableColumn(WizardTableColumnConfiguration configuration)
        {
            var column = createTableColumn<DataGridTemplateColumn>(configuration);
            if (column == null)
                return null;

            string format;
            // configuration is non-null here because the helper returned a column.
            if (string.IsNullOrEmpty(configuration?.Format))
                format = "G";
            else
                format = configuration.Format;

            // Display and editing use separate templates built by the styles provider from the
            // identifier. The formatted text is shown only while the cell is not being edited.
            column.CellTemplate = _stylesProvider.CreateTextBlockCellTemplate(configuration.Identifier, format);

            column.CellStyle = _stylesProvider.GetDataGridCellStyle(configuration.HeadingLevel);

            column.CellEditingTemplate = _stylesProvider.CreateDateTimeCellEditingTemplate(configuration.Identifier);
            return column;
        }
        private DataGridComboBoxColumn CreateDropDownTableColumn(WizardTableColumnConfiguration configuration)
        {
            var column = createTableColumn<DataGridComboBoxColumn>(configuration);
            // Returns the null column itself, the same as returning null.
            if (column == null)
                return column;

            // Built directly rather than through CreateBinding, so it carries the Binding defaults
            // instead of the validation and update settings used elsewhere.
            column.SelectedItemBinding = new Binding(configuration.Identifier + "DropDownValueEditWrapperViewModel.Value");

            column.DisplayMemberPath = PublicString.DefaultLangProperty;

            column.CellStyle = _stylesProvider.GetDataGridCellStyle(configuration.HeadingLevel);

            // The display and editing styles get the same items path, so both states list the same
            // choices.
            column.ElementStyle = _stylesProvider.CreateDataGridComboBoxColumnStyle(configuration.Identifier + "DropDown_ViewModel.Index");
            column.EditingElementStyle = _stylesProvider.CreateDataGridComboBoxColumnStyle(configuration.Identifier + "DropDown_ViewModel.Index");
            return column;
        }
        private DataGridTemplateColumn CreateNumbericTableColumn(WizardTableColumnConfiguration configuration)
        {
            var column = createTableColumn<DataGridTemplateColumn>(configuration);
            if (column == null)
                return null;

            string format;
            // An empty format leaves the number in general formatting, as in
            // CreateNumericForPrinting.
            if (string.IsNullOrEmpty(configuration?.Format))
                format = string.Empty;
            else
                format = configuration.Format;

            column.CellTemplate = _stylesProvider.CreateTextBlockCellTemplate(configuration.Identifier, format);

            column.CellStyle = _stylesProvider.GetDataGridCellStyle(configuration.HeadingLevel);

            // Editing swaps in a numeric editor template for the same identifier.
            column.CellEditingTemplate = _stylesProvider.CreateNumericCellEditingTemplate(configuration.Identifier);

            return column;
        }

        private DataGridTextColumn CreateTextTableColumn(WizardTableColumnConfiguration configuration)
        {
            var column = createTableColumn<DataGridTextColumn>(configuration);
            if (column == null)
                return null;

            // The text is bound with the shared two-way, validating binding, so cell edits reach
            // the row item's property directly.
            column.Binding = CreateBinding(configuration.Identifier);
            column.ElementStyle = _stylesProvider.GetElementStyle();

            column.CellStyle = _stylesProvider.GetDataGridCellStyle(configuration.HeadingLevel);

            return column;
        }

        private TextBlock CreateLabelWithValue(WizardComponentConfiguration configuration)
        {
            // Returns null when there is no caption, so callers must allow a missing label.
            if (string.IsNullOrEmpty(configuration?.Caption))
                return null;

            TextBlock textBlock = new TextBlock();
            // Shows only the translated caption, not the field's value.
            textBlock.Text = TryToTranslate(configuration.Caption);
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Style = _stylesProvider.GetTextBlockStyle(configuration.HeadingLevel);
            textBlock.Margin = getErrorMargin(configuration);
            textBlock.TextWrapping = TextWrapping.Wrap;

            return textBlock;
        }

        private TextBlock CreateTextForPrinting(WizardComponentConfiguration configuration, object value = null)
        {
            // Uses the same null and Empty checks as the control helper, so printing and editing
            // skip the same configurations.
            if (configuration == null || (object)configuration == WizardComponentConfiguration.Empty)
                return null;

            TextBlock textBlock = new TextBlock();
            // A null value prints as empty text. The numeric and date printers rely on this and
            // overwrite the text only for matching values.
            textBlock.Text = value?.ToString() ?? string.Empty;
            textBlock.Style = _stylesProvider.GetTextBlockStyle(configuration.HeadingLevel);
            textBlock.Margin = getErrorMargin(configuration);
            textBlock.TextWrapping = TextWrapping.Wrap;
            // Top and left alignment keep multi-line printed text anchored at the top-left of its
            // cell.
            textBlock.VerticalAlignment = VerticalAlignment.Top;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;

            return textBlock;
        }
        #endregion ====================
    }
}

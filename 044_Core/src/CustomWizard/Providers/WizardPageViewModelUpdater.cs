using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.CustomWizard.ViewModels;
using Core.Lib.DynamicViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Core.CustomWizard.Providers
{
    internal class WizardPageViewModelUpdater : IWizardPageViewModelUpdater, IDisposable
    {
        private bool _isDisposed;
        private IWizardComponentValueProvider ValueProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        public WizardPageViewModelUpdater() { }

        /// <summary>
        /// Performs disposing
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Defines the value provider, which is responsible for retrieving the values from the view model by the specified configuration.
        /// </summary>
        /// <remarks>
        /// Should always be set before calling <see cref="UpdateViewModel"/> and <see cref="UpdateConfiguration"/>.
        /// </remarks>
        /// <param name="provider">The value provider.</param>
        /// <seealso cref="UpdateViewModel"/>
        public void SetValueProvider(IWizardComponentValueProvider provider)
        {
            this.ValueProvider = provider;
        }        

        /// <summary>
        /// Updates the configuration based on the values within the view model.
        /// </summary>
        /// <param name="configuration">The configuration to be updated.</param>
        /// <param name="viewModel">The view model.</param>
        public void UpdateConfiguration(WizardComponentConfiguration configuration, WizardPageViewModel viewModel)
        {
            if (configuration == null || viewModel == null)
            {
                return;
            }

            var value = ReadValueFromViewModel(configuration, viewModel);

            // A null result means the control type holds no value, for example a label or a table
            // without columns, so the stored value is left as it is. Empty text or an empty
            // drop-down selection still returns string.Empty and clears the stored value.
            if (value != null)
            {
                configuration.Value = value;
            }
        }

        /// <summary>
        /// Updates the view model based on the configuration.
        /// </summary>
        /// <param name="viewModel">The view model to be populated.</param>
        /// <param name="configuration">The configuration.</param>
        public void UpdateViewModel(WizardPageViewModel viewModel, WizardComponentConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }

            if (viewModel == null)
            {
                return;
            }

            // With no value provider nothing is filled, so SetValueProvider has to run before this
            // method.
            if (this.ValueProvider == null)
            {
                return;
            }

            // The provider's GetValue serves as the data-source lookup for top-level components.
            // Table rows swap in a per-row cell lookup instead.
            this.UpdateViewModel(viewModel, configuration, this.ValueProvider.GetValue);
        }

        /// <summary>
        /// Gets a representation of the value for a given configuration
        /// </summary>
        protected internal static string GetValueAsString(WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            // Table cells always take their value from the data-source provider and ignore Value
            // and IsAutoFill, because the provider passed for a cell reads the cell of the current
            // row.
            if (configuration is WizardTableColumnConfiguration)
            {
                // The provider is called twice here, so it should return the same result both
                // times. Invariant culture keeps numbers and dates culture-neutral, for example
                // 1.5 stays "1.5".
                return dataSourceProvider(configuration.DataSource) == null ? null : Convert.ToString(dataSourceProvider(configuration.DataSource), System.Globalization.CultureInfo.InvariantCulture);
            }

            // A stored value wins over auto-fill. An empty string counts as no value, so auto-fill
            // can still apply.
            if (!string.IsNullOrEmpty(configuration.Value))
            {
                return configuration.Value;
            }

            if (configuration.IsAutoFill && !string.IsNullOrEmpty(configuration.DataSource))
            {
                return dataSourceProvider(configuration.DataSource) == null ? null : Convert.ToString(dataSourceProvider(configuration.DataSource), System.Globalization.CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Validator that tests if a value is not null
        /// </summary>
        protected internal static bool NullValidator(object value, out ICollection<string> errors)
        {
            errors = new List<string>();

            if (value == null)
            {
                errors.Add(CultureLessResources.FieldMandatory);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Validator that tests if a string is null or empty.
        /// </summary>
        protected internal static bool StringValidator(object value, out ICollection<string> errors)
        {
            errors = new List<string>();

            string valueString = null;

            if (value != null)
            {
                valueString = value.ToString();
            }

            if (string.IsNullOrEmpty(valueString))
            {
                errors.Add(CultureLessResources.FieldMandatory);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the view model on base of a given configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="validator">The validator.</param>
        /// <param name="value">The value.</param>
        /// <param name="identifierBuilder">The identifier builder to get proper property identifiers</param>
        protected internal static void UpdateViewModel<T>(DynamicViewModel viewModel, WizardComponentConfiguration configuration, PropertyValueValidator<object> validator, T value, Func<WizardComponentConfiguration, string> identifierBuilder = null)
        {
            // Define the Identifier to be used depending on the configuration type
            var identifier = identifierBuilder?.Invoke(configuration) ?? configuration.Identifier;

            // The property is added before the validator and the value are set, because both are
            // keyed by this identifier.
            viewModel.AddProperty<T>(identifier);

            // Validators are added only for mandatory fields. A null validator, as used for option
            // lists and tables, means the property is never checked.
            if (configuration.IsMandatory && validator != null)
            {
                viewModel.AddValidator(identifier, validator);
            }

            // The value is set last, so a mandatory field is validated as soon as it is filled.
            viewModel.SetPropertyValue(identifier, value);
        }

        /// <summary>
        /// Updates view models of drop down values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal static void UpdateViewModel_DropDown(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.DropDown)
            {
                return;
            }

            if (!(configuration is IPossibleValuesContainer possibleValueContainer))
            {
                return;
            }

            if (possibleValueContainer.PossibleValues == null)
            {
                return;
            }

            var possibleValues = new ObservableCollection<WizardPossibleValue>(possibleValueContainer.PossibleValues);

            // Option lists are registered on the parent page view model when there is one, so
            // table rows share a single list, while the selection below stays on the row itself.
            var rootViewModel = viewModel.Parent ?? viewModel;

            UpdateViewModel(rootViewModel, configuration, null, possibleValues, c => c.Identifier + WizardConstants.DynamicComponentPossibleValuesSuffix);

            var valueId = GetValueAsString(configuration, dataSourceProvider);

            // A stored id that matches no option, or a null id, falls back to
            // WizardPossibleValue.Empty, which the mandatory validator rejects.
            var selectedValue = possibleValues.FirstOrDefault(x => x.Id == valueId) ?? WizardPossibleValue.Empty;

            UpdateViewModel(
                viewModel,
                configuration,
                WizardPossibleValueValidator,
                selectedValue,
                c => c.Identifier + WizardConstants.DynamicComponentValidResultSuffix);
        }

        /// <summary>
        /// Updates view models of text values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal static void UpdateViewModel_Text(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.Story && configuration.Type != WizardControlTypes.Text && configuration.Type != WizardControlTypes.FileChooser)
            {
                return;
            }

            var valueAsText = GetValueAsString(configuration, dataSourceProvider);

            UpdateViewModel(viewModel, configuration, StringValidator, valueAsText);
        }

        /// <summary>
        /// Validates if the passed value is a valid possible values.
        /// </summary>
        protected internal static bool WizardPossibleValueValidator(object value, out ICollection<string> errors)
        {
            errors = new List<string>();

            // Empty, a missing id or a value of the wrong type all count as no selection.
            if (!(value is WizardPossibleValue possibleValue) || possibleValue == WizardPossibleValue.Empty || string.IsNullOrEmpty(possibleValue.Id))
            {
                errors.Add(CultureLessResources.FieldMandatory);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the boolean.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="errors">The errors.</param>
        protected internal bool BooleanValidator(object value, out ICollection<string> errors)
        {
            errors = new List<string>();

            // A mandatory check box is valid only when it decodes to true. An unreadable value
            // counts as unchecked.
            if (!(this.ValueProvider.DecodeToBoolean(value?.ToString()) ?? false))
            {
                errors.Add(CultureLessResources.FieldMandatory);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates models that can be added to the view model based on column configurations and table rows
        /// </summary>
        /// <param name="columnConfigurations">List of table column configurations</param>
        /// <param name="rows">List of rows</param>
        /// <param name="pageViewModel">The parent page view model</param>
        /// <returns>List of table row view models</returns>
        protected internal ObservableCollection<WizardRowViewModel> CreateTableRowModels(List<WizardTableColumnConfiguration> columnConfigurations, List<WizardTableRowValues> rows, DynamicViewModel pageViewModel)
        {
            var resultCollection = new ObservableCollection<WizardRowViewModel>();

            // Missing rows or columns give an empty collection rather than null, so the table
            // property always holds a collection.
            if (rows == null || columnConfigurations == null)
            {
                return resultCollection;
            }

            foreach (var row in rows)
            {
                // Null rows are skipped, so the result can have fewer rows than the input.
                if (row == null)
                {
                    continue;
                }

                var rowViewModel = new WizardRowViewModel(pageViewModel);

                foreach (var column in columnConfigurations)
                {
                    // The lambda ignores the data-source name and looks up this row's cell for the
                    // column, which makes GetValueAsString take its table-column branch.
                    this.UpdateViewModel(rowViewModel, column, binding => this.ValueProvider.GetCellByColumn(row, column)?.Value);
                }

                // The row view model keeps a clone of the source row, so later edits do not change
                // the list that was decoded.
                rowViewModel.DataSource = row.Clone();

                resultCollection.Add(rowViewModel);
            }

            return resultCollection;
        }

        protected internal string ReadValueFromViewModel(WizardComponentConfiguration configuration, DynamicViewModel viewModel)
        {
            switch (configuration.Type)
            {
                case WizardControlTypes.CheckBox:
                    return this.ValueProvider.EncodeComponentValue(viewModel.GetPropertyValue<bool>(configuration.Identifier));
                case WizardControlTypes.DateTime:
                    return this.ValueProvider.EncodeComponentValue(viewModel.GetPropertyValue<DateTime?>(configuration.Identifier));
                case WizardControlTypes.Table:
                    var tableConfiguration = configuration as WizardTableConfiguration;
                    if (tableConfiguration?.Columns == null)
                    {
                        break;
                    }

                    var tableValue = viewModel.GetPropertyValue<ObservableCollection<WizardRowViewModel>>(configuration.Identifier);

                    // ReadValueFromViewModel is passed on to encode each cell, so cells go through
                    // the same per-type rules as top-level fields.
                    return this.ValueProvider.EncodeTableValue(tableConfiguration, tableValue, this.ReadValueFromViewModel);
                case WizardControlTypes.Numeric:
                    return this.ValueProvider.EncodeComponentValue(viewModel.GetPropertyValue<double?>(configuration.Identifier));
                case WizardControlTypes.Text:
                case WizardControlTypes.Story:
                case WizardControlTypes.FileChooser:
                    // Null text is saved as an empty string so that an unset field clears the
                    // stored value.
                    return viewModel.GetPropertyValue<string>(configuration.Identifier) ?? string.Empty;
                case WizardControlTypes.DropDown:
                    // The selection is stored under the identifier plus the valid-result suffix,
                    // not the bare identifier, so the read has to use the same suffix that
                    // UpdateViewModel_DropDown wrote.
                    var possibleValue = viewModel.GetPropertyValue<WizardPossibleValue>(configuration.Identifier + WizardConstants.DynamicComponentValidResultSuffix);
                    return possibleValue?.Id ?? string.Empty;
                case WizardControlTypes.Label:
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Updates the view model based on the configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal void UpdateViewModel(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (viewModel == null || configuration == null)
            {
                return;
            }

            // Each helper checks the control type and returns early, so at most one of them acts
            // for a given configuration and the order of the calls does not matter.
            this.UpdateViewModel_Numeric(viewModel, configuration, dataSourceProvider);
            UpdateViewModel_Text(viewModel, configuration, dataSourceProvider);
            this.UpdateViewModel_CheckBox(viewModel, configuration, dataSourceProvider);
            this.UpdateViewModel_DateTime(viewModel, configuration, dataSourceProvider);
            UpdateViewModel_DropDown(viewModel, configuration, dataSourceProvider);
            this.UpdateViewModel_Table(viewModel, configuration, dataSourceProvider);
        }

        /// <summary>
        /// Updates view models of check box values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal void UpdateViewModel_CheckBox(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.CheckBox)
            {
                return;
            }

            var valueAsText = GetValueAsString(configuration, dataSourceProvider);

            // An empty or unreadable value gives false, so a check box never starts in an
            // indeterminate state.
            var valueAsBoolean = this.ValueProvider.DecodeToBoolean(valueAsText) ?? false;

            UpdateViewModel(viewModel, configuration, this.BooleanValidator, valueAsBoolean);
        }

        /// <summary>
        /// Updates view models of date time values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal void UpdateViewModel_DateTime(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.DateTime)
            {
                return;
            }

            DateTime? dateTimeValue = null;
            // For a table column the data-source result is turned into text and then decoded.
            // Auto-fill expects the provider to return a DateTime itself, and any other type gives
            // null.
            if (configuration is WizardTableColumnConfiguration)
            {
                dateTimeValue = this.ValueProvider.DecodeToDateTime(dataSourceProvider(configuration.DataSource)?.ToString());
            }
            else if (!string.IsNullOrEmpty(configuration.Value))
            {
                dateTimeValue = this.ValueProvider.DecodeToDateTime(configuration.Value);
            }
            else if (configuration.IsAutoFill && !string.IsNullOrEmpty(configuration.DataSource))
            {
                dateTimeValue = dataSourceProvider(configuration.DataSource) as DateTime?;
            }

            UpdateViewModel(viewModel, configuration, NullValidator, dateTimeValue);
        }

        /// <summary>
        /// Updates view models of numeric values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal void UpdateViewModel_Numeric(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.Numeric)
            {
                return;
            }

            var valueAsText = GetValueAsString(configuration, dataSourceProvider);

            // Decoding yields a nullable double, so missing or unreadable text becomes null and
            // fails the mandatory check.
            var valueAsDouble = this.ValueProvider.DecodeToDouble(valueAsText);

            UpdateViewModel(viewModel, configuration, NullValidator, valueAsDouble);
        }

        /// <summary>
        /// Updates view models of table values based on a provided configuration.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="dataSourceProvider">Object which can ask for data-sources.</param>
        protected internal void UpdateViewModel_Table(DynamicViewModel viewModel, WizardComponentConfiguration configuration, Func<string, object> dataSourceProvider)
        {
            if (configuration.Type != WizardControlTypes.Table)
            {
                return;
            }

            var tableViewModels = new ObservableCollection<WizardRowViewModel>();
            var tableRows = new List<WizardTableRowValues>();
            var tableConfiguration = configuration as WizardTableConfiguration;

            if (tableConfiguration?.Columns != null)
            {
                // Stored table values are tried first. Auto-fill runs only when decoding gives
                // null, not when it gives an empty list.
                tableRows = this.ValueProvider.DecodeTableValue(tableConfiguration);

                if (tableRows == null && configuration.IsAutoFill && !string.IsNullOrEmpty(configuration.DataSource))
                {
                    // A data source that is not IEnumerable is passed on as null.
                    var dataSource = dataSourceProvider(configuration.DataSource) as IEnumerable;
                    tableRows = this.ValueProvider.CreateTableRows(tableConfiguration, dataSource);
                }

                tableViewModels = this.CreateTableRowModels(tableConfiguration.Columns, tableRows, viewModel);
            }

            // The table property is always registered, empty when the configuration has no
            // columns, and it never gets a mandatory validator.
            UpdateViewModel(viewModel, configuration, null, tableViewModels);
        }

        /// <summary>
        /// Frees allocated resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // After disposal the provider is gone, so UpdateViewModel becomes a no-op, while
                // the other members that use the provider would fail.
                this.ValueProvider = null;
            }

            this._isDisposed = true;
        }
    }
}

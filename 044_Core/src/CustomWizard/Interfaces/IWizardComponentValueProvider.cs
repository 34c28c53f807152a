/*
 * Converts wizard values between typed form and the strings stored per component. Booleans, dates
 * and doubles each have an Encode overload and a nullable Decode counterpart. Tables are encoded
 * as a whole, either from row values or from row view models through a caller-supplied reader for
 * each column, and are decoded back into rows.
 */
using Core.CustomWizard.Models;
using Core.CustomWizard.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Acts like a storage - holds all values which user provides during wizard execution.
  /// </summary>
  public interface IWizardComponentValueProvider : IDisposable
  {
    List<WizardTableRowValues> CreateTableRows(WizardTableConfiguration table, IEnumerable items);

    List<WizardTableRowValues> DecodeTableValue(WizardTableConfiguration configuration);

    bool? DecodeToBoolean(string value);

    DateTime? DecodeToDateTime(string value);

    double? DecodeToDouble(string value);

    string EncodeComponentValue(DateTime? value);

    string EncodeComponentValue(bool? value);

    string EncodeComponentValue(double? value);

    string EncodeTableValue(List<WizardTableRowValues> tableRows);

    string EncodeTableValue(WizardTableConfiguration table, IEnumerable<WizardRowViewModel> rowModels,
        Func<WizardTableColumnConfiguration, WizardRowViewModel, string> valueReader);

    WizardTableCell GetCellByColumn(WizardTableRowValues row, WizardTableColumnConfiguration column);

    /// <summary>
    /// Values for data source bindings come from the providers passed to Register.
    /// </summary>
    object GetValue(string dataSourceBinding);

    string GetValueById(string value, List<WizardPossibleValue> possibleValues);

    void Register(IWizardDataSourceProvider provider);
  }
}

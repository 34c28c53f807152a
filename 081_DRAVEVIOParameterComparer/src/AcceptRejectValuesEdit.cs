namespace DRAVEVIO.ParameterComparer
{
  using System;
  using System.ComponentModel;

  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
  using DRAVEVIO.DriveStartup.Parameters;

  using GuiLabs.Undo;

  /// <summary>
  /// Action class for providing methods to Undo or Redo the Accept value edits and rejections
  /// for one cell at a time
  /// </summary>
  internal class AcceptRejectValuesEdit : AbstractAction
  {
    /// <summary>
    /// Reference to the parent object.
    /// </summary>
    private readonly object _parameterParent;

    /// <summary>
    /// State of the target parameter before the edit.
    /// </summary>
    private ParameterState _previousState;

    /// <summary>
    /// Property value of the potentially modified cell.
    /// </summary>
    private object _previousValue;

    /// <summary>
    /// Descriptor of the column that is to be modified.
    /// </summary>
    private PropertyDescriptor _propertyDescriptor;

    /// <summary>
    /// Row which has the potentially modified cell.
    /// </summary>
    private ComparisonResult _comparisonResult;

    /// <summary>
    /// Target parameter of the row.
    /// </summary>
    private ParameterSourceItem _targetItem;

    /// <summary>
    /// Initializes a new instance of the AcceptRejectValuesEdit class
    /// </summary>
    /// <param name="comparisonResult">Associated ComparisonResult class object.</param>
    /// <param name="propertyDescriptor">Associated PropertyDescriptor class object.</param>
    /// <param name="parameterParent">Associated parent parameter object if any.</param>
    public AcceptRejectValuesEdit(ComparisonResult comparisonResult, PropertyDescriptor propertyDescriptor, object parameterParent)
    {
      _comparisonResult = comparisonResult;
      _propertyDescriptor = propertyDescriptor;
      _parameterParent = parameterParent;

      _targetItem = _comparisonResult.Target as ParameterSourceItem;
    }

    /// <summary>
    /// Applies the new value to the cell and refreshes the comparison.
    /// </summary>
    protected override void ExecuteCore()
    {
      // Value and state are both captured before the setter runs, and again on each redo, so undo
      // always returns to the cell as it was just before this execution.
      _previousValue = _propertyDescriptor.GetValue(_targetItem);
      _previousState = _targetItem.State;
      // The object passed to the constructor as parameterParent is the value written into the
      // cell.
      _propertyDescriptor.SetValue(_targetItem, _parameterParent);
      // Refresh so the row's mismatch reflects the new value.
      _comparisonResult.RefreshComparision();
    }

    /// <summary>
    /// Restores the previous value and state of the cell and refreshes the comparison.
    /// </summary>
    protected override void UnExecuteCore()
    {
      _propertyDescriptor.SetValue(_targetItem, _previousValue);
      // Writing the old value back may already change State, so the saved state is assigned only
      // when it still differs.
      if (_targetItem.State != _previousState)
      {
        _targetItem.State = _previousState;
      }

      // Refresh only after both value and state are restored, so the comparison sees the final
      // restored row.
      _comparisonResult.RefreshComparision();
    }
  }
}

namespace DRAVEVIO.ParameterComparer
{
  using System;
  using System.Windows.Forms;

  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
  using DRAVEVIO.DriveStartup.Parameters;

  using GuiLabs.Undo;

  /// <summary>
  /// Action class which provides methods to undo/redo reconcile operation.
  /// </summary>
  internal class ReconcileAction : AbstractAction
  {
    /// <summary>
    /// State of the target parameter before the action was executed.
    /// </summary>
    private ParameterState _previousState;

    /// <summary>
    /// Comparison result which is reconciled.
    /// </summary>
    private ComparisonResult _comparisonResult;

    /// <summary>
    /// Target parameter of the comparison result.
    /// </summary>
    private ParameterSourceItem _targetItem;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReconcileAction"/> class.
    /// </summary>
    /// <param name="comparisonResult">Comparison result.</param>
    public ReconcileAction(ComparisonResult comparisonResult)
    {
      _comparisonResult = comparisonResult;
      _targetItem = _comparisonResult.Target as ParameterSourceItem;
    }

    /// <summary>
    /// Accepts the target parameter and clears the mismatch.
    /// </summary>
    protected override void ExecuteCore()
    {
      // Captured on every execute, before Accept changes the state, so undo restores the state
      // from just before this run, including after a redo.
      _previousState = _targetItem.State;
      _targetItem.Accept();
      // The mismatch is cleared directly rather than recomputed, since the target has just been
      // accepted.
      _comparisonResult.MismatchType = MismatchType.None;
    }

    /// <summary>
    /// Restores the previous state of the target parameter.
    /// </summary>
    protected override void UnExecuteCore()
    {
      _targetItem.State = _previousState;
      // Undo recomputes the comparison from the restored state instead of keeping the earlier
      // mismatch type.
      _comparisonResult.RefreshComparision();
    }
  }
}

namespace DRAVEVIO.DriveStartup.Conditions
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.DriveStartup.WizardEngine.Steps;
  using DRAVEVIO.DriveStartup.WizardEngine.Conditions;

  /// <summary>
  /// Condition which verify step state.
  /// </summary>
  /// <seealso cref="ICondition" />
  /// <seealso cref="ICloneable" />
  [Serializer(typeof(StepStateConditionSerializer))]
  public class StepStateCondition : ICondition, ICloneable, IConditionDescriptionProvider
  {
    /// <summary>
    /// Type of editor
    /// </summary>
    public const string ConditionEditorType = "DRAVEVIO.DriveStartup.StepDesigner.Editors.StepIdentyfierEditor, DRAVEVIO.DriveStartup.StepDesigner.Editors";
    #region Private Members
    private string _comment;
    private WizardStepState _state;
    private string _stepDisplayName;
    private string _stepIdentyfier;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="StepStateCondition" /> class.
    /// </summary>
    public StepStateCondition()
    {
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="StepStateCondition" /> class.
    /// </summary>
    /// <param name="stepIdentyfier">The step identyfier.</param>
    /// <param name="state">The state.</param>
    public StepStateCondition(string stepIdentyfier, WizardStepState state)
    {
      StepIdentyfier = stepIdentyfier;
      State = state;
    }

    /// <inheritdoc/>
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
    [Browsable(false)]
    public string Comment
    {
      get => _comment;
      set => _comment = value;
    }

    /// <inheritdoc/>
    public string Description
    {
      get
      {
        // Falls back to the identifier when no display name is set, e.g. "Condition: Step1 is
        // Completed".
        string postFixStepName = !string.IsNullOrEmpty(StepDisplayName) ? StepDisplayName : $"{StepIdentyfier}";
        return $"Condition: {postFixStepName} is {State}";
      }
    }

    /// <inheritdoc/>
    [Browsable(false)]
    public string Expression
    {
      // Built from the enum type name, e.g. "Step1.WizardStepState==Completed"; it is always
      // derived, so assigning it throws.
      get => $"{StepIdentyfier}.{typeof(WizardStepState).Name}=={State.ToString()}";
      set => throw new NotSupportedException();
    }
   
    /// <summary>
    /// Gets or sets the state.
    /// </summary>
    /// <value>
    /// The state.
    /// </value>
    public WizardStepState State
    {
      get => _state;
      set => _state = value;
    }

    /// <summary>
    /// Gets or sets display name of step.
    /// </summary>
    /// <value>
    /// The display name of step.
    /// </value>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string StepDisplayName
    {
      get => _stepDisplayName;
      set => _stepDisplayName = value;
    }

    /// <inheritdoc/>
    [Editor(ConditionEditorType, typeof(UITypeEditor))]
    public string StepIdentyfier
    {
      get => _stepIdentyfier;

      set => _stepIdentyfier = value;
    }

    #region Overrides of Object
    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // An exact type match is required, so a derived instance never equals a base one, which
      // keeps the comparison symmetric.
      if (obj.GetType() != typeof(StepStateCondition))
        return false;
      return Equals((StepStateCondition)obj);
    }

    /// <summary>
    /// Determines whether the specified <see cref="StepStateCondition" />, is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="StepStateCondition" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="StepStateCondition" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(StepStateCondition other)
    {
      if (ReferenceEquals(null, other))
        return false;
      if (ReferenceEquals(this, other))
        return true;
      // Comment is left out of equality, so two conditions that differ only in their comment
      // compare equal.
      return Equals(other.StepDisplayName, StepDisplayName) && Equals(other.StepIdentyfier, StepIdentyfier) && Equals(other.State, State);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      unchecked
      {
        // Hashes the same fields that Equals compares, which keeps equal instances on equal
        // hashes; the null fields contribute 0.
        int result = (StepIdentyfier != null ? StepIdentyfier.GetHashCode() : 0);
        // Multiplying by 397 in an unchecked block lets the value wrap around instead of throwing
        // on overflow.
        result = (result * 397) ^ (StepDisplayName != null ? StepDisplayName.GetHashCode() : 0);
        result = (result * 397) ^ State.GetHashCode();
        return result;
      }
    }
    #endregion
    #region Implementation of ICloneable
    /// <inheritdoc/>
    object ICloneable.Clone()
    {
      // The clone copies all four fields, including Comment and StepDisplayName, which the
      // constructor does not set.
      var ret = new StepStateCondition(StepIdentyfier, State);
      ret.StepDisplayName = StepDisplayName;
      ret.Comment = Comment;
      return ret;
    }
    #endregion
    #region Implementation of ICondition
    /// <inheritdoc/>
    bool ICondition.Evaluate(IExpressionEvaluator evaluator)
    {
      // Evaluation goes entirely through the Expression text, so the identifier and state must
      // produce an expression the evaluator can parse.
      return evaluator.EvalSafe<bool>(Expression);
    }

    #endregion
  }
}

namespace DRAVEVIO.DriveStartup.Components
{
  using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using System;

  /// <summary>
  /// Monitoring condition
  /// </summary>
  internal class MonitoringCondtion : IMonitoringCondition, ICloneable
  {
    private readonly IExpressionEvaluator evaluator;
    private string description;
    private string expression;

    /// <summary>
    /// Constructor for MonitoringCondition
    /// </summary>
    /// <param name="expression">The expression used for evaulation</param>
    /// <param name="evaluator">The expression evalutor</param>
    internal MonitoringCondtion(string expression, IExpressionEvaluator evaluator)
    {
      this.Expression = expression;
      // The evaluator is shared, not copied; Clone passes the same instance on.
      this.evaluator = evaluator;
    }

    /// <summary>
    /// Gets or sets the description of the monitoringcondition
    /// </summary>
    public virtual string Description
    {
      get { return this.description; }
      set { this.description = value; }
    }

    /// <summary>
    /// Gets the expression used for evaluation.
    /// </summary>
    internal virtual string Expression
    {
      get { return this.expression; }
      set { this.expression = value; }
    }

    /// <summary>
    /// Makes a copy of this monitoring condition
    /// </summary>
    /// <returns>A copy of this monitoring condition</returns>
    public virtual object Clone()
    {
      // Description is not carried into the copy; only the expression and evaluator are.
      return new MonitoringCondtion(this.Expression, this.evaluator);
    }

    /// <summary>
    /// Evaluates the condition's expression.
    /// </summary>
    public virtual bool Evaluate()
    {
      // The expression is evaluated on every call, so the result follows the evaluator's current
      // state.
      return this.evaluator.EvalSafe<bool>(this.Expression);
    }
  }
}

/*
 * Declares a cloneable condition, made of an expression and a comment, that evaluates to bool
 * through an IExpressionEvaluator.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface ICondition : ICloneable
    {
        string Comment { get; set; }

        bool Evaluate(IExpressionEvaluator evaluator);

        string Expression { get; set; }
        
    }
}

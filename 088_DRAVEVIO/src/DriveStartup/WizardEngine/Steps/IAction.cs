/*
 * Declares a cloneable action that holds an expression and a comment and is run against an
 * IExpressionEvaluator.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IAction: ICloneable
    {
        string Comment { get; set; }

        string Expression { get; set; }

        void Run(IExpressionEvaluator evaluator);
    }
}

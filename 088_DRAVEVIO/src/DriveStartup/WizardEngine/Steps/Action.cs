namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    using System;

    /// <summary>Class representing an action, i.e. an executable statement and its description.</summary>
    public class Action : IAction, ICloneable
    {
        private string _comment;
        private string _expression;

        /// <summary>Initializes a new instance of the <see cref="Action"/> class.</summary>
        /// <param name="expression">The expression.</param>
        public Action(string expression)
        {
            _expression = expression;
        }

        /// <summary>Gets or sets the expression.</summary>
        public virtual string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        /// <summary>Gets or sets the comment.</summary>
        public virtual string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>Runs the specified evaluator.</summary>
        /// <param name="evaluator">The evaluator.</param>
        public virtual void Run(IExpressionEvaluator evaluator)
        {
            // The result of EvalSafe is discarded; an action is run only for its side effects on
            // the evaluator.
            evaluator.EvalSafe(_expression);
        }

        /// <summary>Converts to a string that represents the current object.</summary>
        /// <returns>
        ///   A string that represents the current object.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Object.ToString", Justification = "Not localized")]
        public override string ToString()
        {
            // A null expression yields an empty string here, unlike Condition.ToString, which
            // returns null as is.
            return _expression ?? string.Empty;
        }

        /// <summary>Creates a new object that is a copy of the current instance.</summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Only the expression is copied; the comment is not carried over to the clone.
            return new Action(_expression);
        }
    }
}

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    using System;

    ///<summary>Class representing a condition.</summary>
    public class Condition : ICondition, ICloneable
    {
        private string _expression;
        private string _comment;

        /// <summary>Initializes a new instance of the <see cref="Condition"/> class.</summary>
        /// <param name="expression">The expression.</param>
        public Condition(string expression)
        {
            _expression = expression;
        }

        /// <summary>Evaluates the specified evaluator.</summary>
        /// <param name="evaluator">The evaluator.</param>
        /// <returns>true if the condition evaluates to true.</returns>
        public virtual bool Evaluate(IExpressionEvaluator evaluator)
        {
            // The expression is evaluated as bool, so it must produce a boolean result for the
            // condition to hold.
            return evaluator.EvalSafe<bool>(_expression);
        }

        /// <summary>Converts to a string that represents the current object.</summary>
        /// <returns>
        ///   A string that represents the current object.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Object.ToString", Justification = "Not localized")]
        public override string ToString()
        {
            // Returns null when no expression is set, so callers formatting conditions must allow
            // for null.
            return _expression;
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

        /// <summary>Creates a new object that is a copy of the current instance.</summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            Condition c = new Condition(_expression);
            // The comment is copied as well, so a cloned condition keeps its description.
            c.Comment = Comment;

            return c;
        }
    }
}

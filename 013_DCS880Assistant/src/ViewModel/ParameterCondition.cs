namespace DCS880_Assistant.ViewModel
{
    using System;
    using System.Collections.Generic;

    using Core.Lib;
    using Core.Lib.BaseClass;

    /// <summary>
    /// A condition for parameter values that can be used in an if or while statement.
    /// </summary>
    public class ParameterCondition
    {
        /// <summary>
        /// Values the parameter may hold for the condition to count as true.
        /// </summary>
        private List<int> allowedValues;
        private ParameterViewModel parameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterCondition"/> class for parameters of type
        /// <see cref="DriveParameterType.Integer"/>.
        /// </summary>
        /// <param name="parameter">
        /// The parameter that is the subject the condition expression.
        /// </param>
        /// <param name="allowedValues">
        /// The list of allowed (true) parameter values
        /// </param>
        public ParameterCondition(ParameterViewModel parameter, List<int> allowedValues)
        {
            // Only integer parameters are allowed because the cast compares the value against a
            // list of ints; other types are rejected before anything is stored.
            if (parameter.Type != DriveParameterType.Decimal)
            {
                throw new ArgumentException(
                    string.Format(Properties.Resources.ERR_INVALID_PARAMETER_TYPE_FOR_INDEX_GROUP, parameter.Group, parameter.Index));
            }

            if (allowedValues == null)
            {
                throw new ArgumentNullException("allowedValues", Properties.Resources.ERR_PARAMETER_LIST_MUST_CONTAIN_AT_LEAST_ONE_VALUE);
            }

            this.Parameter = parameter;
            // The caller's list is stored without copying, so later changes to it change the
            // outcome of the condition.
            this.allowedValues = allowedValues;
        }

        /// <summary>
        /// Gets or privately sets the parameter of the condition.
        /// </summary>
        public ParameterViewModel Parameter
        {
            get
            {
                return this.parameter;
            }

            private set
            {
                this.parameter = value;
            }
        }

        /// <summary>
        /// Implicit cast operator to <see cref="bool"/>.
        /// </summary>
        /// <param name="condition">
        /// The variable or expression that is to be converted to a boolean value.
        /// </param>
        /// <returns>
        /// True if the value of the condition's underlying <see cref="ParameterViewModel.ValueAsObject"/> is contained in the
        /// condition's list of allowed values; false otherwise.
        /// </returns>
        public static implicit operator bool(ParameterCondition condition)
        {
            // Convert.ToInt32 throws on a non-numeric or out-of-range ValueAsObject and rounds a
            // fractional one, so the cast can fail or match a rounded value.
            int parameterValue = Convert.ToInt32(condition.Parameter.ValueAsObject);
            // An empty list is accepted by the constructor, and then every conversion yields
            // false.
            return condition.allowedValues.Contains(parameterValue);
        }
    }
}

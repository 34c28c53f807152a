namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Utils;
    using System.Linq;

    using Api.Common;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using global::Core.Lib.Extensions;

    internal class ParameterData
    {
        private readonly IParameter param;

        public ParameterData(IParameter param)
        {
            // Fails at construction when the parameter is null, so the members below can use it
            // without checking.
            new { param }.CheckNotNull();
            this.param = param;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name => param.ToString(Properties.CommonResourcesLib.Common_ColumnHeader_Name);

        /// <summary>
        /// Gets the value.
        /// In case of IEnumParameter returns the selected EnumValue otherwise value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public virtual string Value => GetValue(param);

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public virtual string Unit => param.Unit;

        /// <summary>
        /// Gets the min value.
        /// </summary>
        /// <value>
        /// The min value.
        /// </value>
        public virtual string Min => param.Min;

        /// <summary>
        /// Gets the max value.
        /// </summary>
        /// <value>
        /// The max value.
        /// </value>
        public virtual string Max => param.Max;

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// For enum parameters the matching possible value's display text is shown; otherwise, or
        /// when no entry matches, the raw value is formatted.
        /// </summary>
        private string GetValue(IParameter parameter)
        {
            // there can be some UniandAlarmFaults without value
            if (parameter.Value != null && parameter is IEnumParameter iEnumParameter)
            {
                // The first possible value that compares equal wins, so duplicate entries in the
                // list show the earlier one.
                EnumValue ev = iEnumParameter.PossibleValues.FirstOrDefault((v) =>
                    ValueUtils.CompareValues(v.Value, parameter.Value, false));

                if (ev != null)
                {
                    return ev.ToString(DisplayFormat.Default);
                }

                // no value found for a certain index, return unchanged value
            }

            return parameter.Value.ToString(DisplayFormat.Default);
        }

    }
}

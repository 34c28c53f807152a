using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace EDSExporter
{
    /// <summary>
    ///     Representation of a parameter inside a drive, wrapping an IDriveParameter
    /// </summary>
    public class EDSDriveParameter
    {
        private readonly IDriveParameter parameter;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EDSDriveParameter" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public EDSDriveParameter(IDriveParameter parameter)
        {
            this.parameter = parameter;
        }

        /// <summary>
        ///     Gets the data info.
        /// </summary>
        /// <value>
        ///     The data info.
        /// </value>
        public ushort DataInfo
        {
            get { return (ushort) parameter.DataInfo; }
        }

        /// <summary>
        ///     Gets the default value.
        /// </summary>
        /// <value>
        ///     The default value.
        /// </value>
        public object DefaultValue
        {
            get
            {
                // Read-only parameters export the raw default. Writable ones export the current
                // value.
                if (IsReadOnly)
                {
                    return parameter.RawDefaultValue;
                }

                return parameter.Value;
            }
        }

        /// <summary>
        ///     Gets the display format.
        /// </summary>
        /// <value>
        ///     The display format.
        /// </value>
        public int DisplayFormat
        {
            get { return parameter.DisplayDecimals; }
        }

        /// <summary>
        ///     Gets the native data type.
        /// </summary>
        /// <value>
        ///     The native data type.
        /// </value>
        public int EDSDataType
        {
            get { return parameter.EDSDataType; }
        }

        /// <summary>
        ///     Gets the group.
        /// </summary>
        /// <value>
        ///     The group.
        /// </value>
        public int Group
        {
            get { return parameter.Group; }
        }

        /// <summary>
        ///     Gets the index.
        /// </summary>
        /// <value>
        ///     The index.
        /// </value>
        public int Index
        {
            get { return parameter.Index; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is list.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is list; otherwise, <c>false</c>.
        /// </value>
        public bool IsList
        {
            get { return parameter.IsList; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            // Read-only here means the wrapped parameter is locked.
            get { return parameter.IsLocked; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is writable while running.
        /// </summary>
        public bool IsReadOnlyWhenStartActive
        {
            get { return parameter.IsReadOnlyWhenStartActive; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is signal.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is signal; otherwise, <c>false</c>.
        /// </value>
        public bool IsSignal
        {
            get { return parameter.IsSignal; }
        }

        /// <summary>
        ///     Gets the max.
        /// </summary>
        /// <value>
        ///     The max.
        /// </value>
        public object Max
        {
            get { return parameter.RawMax; }
        }

        /// <summary>
        ///     Gets the min.
        /// </summary>
        /// <value>
        ///     The min.
        /// </value>
        public object Min
        {
            get { return parameter.RawMin; }
        }

        /// <summary>
        ///     Gets the name of the parameter.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name
        {
            get { return parameter.Name; }
        }

        /// <summary>
        ///     Gets the type of the native data.
        /// </summary>
        /// <value>
        ///     The type of the native data.
        /// </value>
        public ParameterNativeDataType NativeDataType
        {
            get { return parameter.NativeDataType; }
        }

        /// <summary>
        ///     Gets the parameter list.
        /// </summary>
        /// <value>
        ///     The parameter list.
        /// </value>
        public ParameterList ParameterList
        {
            get { return parameter.ParameterList; }
        }

        /// <summary>
        ///     Gets the presentation of the parameter. Only variant used is BIN for bitnames.
        /// </summary>
        /// <value>
        ///     The presentation.
        /// </value>
        public string Presentation
        {
            // "bin" is returned only when bit names exist. Otherwise the result is empty.
            get
            {
                if (parameter.BitNames != null && parameter.BitNames.Count > 0)
                {
                    return "bin";
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///     Gets the unit of the parameter.
        /// </summary>
        /// <value>
        ///     The unit.
        /// </value>
        public string Unit
        {
            get { return parameter.Unit; }
        }
    }
}

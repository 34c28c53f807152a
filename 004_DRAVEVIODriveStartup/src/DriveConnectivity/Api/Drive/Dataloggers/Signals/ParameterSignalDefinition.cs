namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    using System;
    using System.Text.RegularExpressions;

    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

    /// <summary>
    ///     A definition of the parameter based signal that should be logged.
    /// </summary>
    public class ParameterSignalDefinition : ISignalDefinition, ICloneable
    {
        /// <summary>
        ///     The regex for parsing signal definitions.
        /// </summary>
        private static readonly string ParseDefinitionRegEx =
            $@"^{DataLoggerConstants.Parameter}(?<Group>\d+)\.(?<Index>\d+)";

        /// <summary>
        /// The group
        /// </summary>
        private int group;

        /// <summary>
        /// The index
        /// </summary>
        private int index;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParameterSignalDefinition" /> class.
        ///     Creates new parameter signal definition with group and index numbers lowered from the
        ///     <paramref name="driveValue" />.
        /// </summary>
        /// <param name="driveValue">Parameter definition in drive format.</param>
        public ParameterSignalDefinition(uint driveValue)
        {
            // The drive value packs the group into the bits above the low byte and the index into
            // the low byte, so 0x0A05 gives group 10, index 5.
            var parameter = FromDriveFormat(driveValue);
            this.Group = parameter.Item1;
            this.Index = parameter.Item2;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParameterSignalDefinition" /> class.
        /// </summary>
        /// <param name="group">The parameter group index.</param>
        /// <param name="index">The parameter index.</param>
        public ParameterSignalDefinition(int group, int index)
        {
            // Values are stored as given with no range check, so an index above 255 or a negative
            // group will not survive a round trip through the drive format.
            this.Group = group;
            this.Index = index;
        }

        /// <inheritdoc />
        public virtual int Group
        {
            get => this.group;

            private set => this.group = value;
        }

        /// <inheritdoc />
        public virtual int Index
        {
            get => this.index;

            private set => this.index = value;
        }

        /// <inheritdoc />
        public virtual string Value => string.Format(DataLoggerConstants.ParameterValue, this.Group, this.Index);

        /// <summary>
        /// Attempts to convert from string that represents signal definition into parameter signal definition.
        /// </summary>
        /// <param name="definition">The string representation of signal definition.</param>
        /// <param name="result">The parameter signal definition contains parameter group and index
        /// extracted from <paramref name="definition"/> if the string contains definition in recoginized format,
        /// in this case the function returns true; otherwise it returns false and sets <paramref name="result"/> to
        /// null.</param>
        /// <returns>True if signal definition is recognized and <paramref name="result"/> contains group and index.
        /// False otherwise.</returns>
        public static bool TryParse(string definition, out ParameterSignalDefinition result)
        {
            result = null;

            if(string.IsNullOrEmpty(definition))
            {
                return false;
            }

            // The pattern is anchored only at the start, so trailing text after the index is
            // ignored and the prefix is matched without regard to case.
            var match = Regex.Match(definition, ParseDefinitionRegEx, RegexOptions.IgnoreCase);
            if(!match.Success)
            {
                return false;
            }

            var groups = match.Groups;
            // Digits alone can still overflow an int, so a very long group number fails here
            // instead of throwing.
            if(!int.TryParse(groups["Group"].Value, out var group))
            {
                return false;
            }

            // The index has the same overflow rule as the group; on any failure the result stays
            // null.
            if(!int.TryParse(groups["Index"].Value, out var index))
            {
                return false;
            }

            result = new ParameterSignalDefinition(group, index);
            return true;
        }

        /// <inheritdoc />
        public virtual object Clone() => new ParameterSignalDefinition(this.Group, this.Index);

        /// <summary>
        /// Copies the values from the parameter signal definition.
        /// </summary>
        /// <param name="definition">The definition.</param>
        public virtual void CopyFrom(ParameterSignalDefinition definition)
        {
            // A null source leaves this definition unchanged instead of throwing.
            if(definition == null)
            {
                return;
            }

            this.Group = definition.Group;
            this.Index = definition.Index;
        }

        /// <inheritdoc />
        public virtual ParameterAddress GetAddress(string boardIdentifier)
            => new ParameterAddress(this.Group, this.Index, boardIdentifier);

        /// <inheritdoc />
        public virtual uint ToDriveFormat() => ToDriveFormat(this.Group, this.Index);

        /// <summary>
        ///     Parameter definition in format used by the drive.
        /// </summary>
        /// <param name="group">The parameter group index.</param>
        /// <param name="index">The parameter index.</param>
        /// <returns>Parameter definition in drive format.</returns>
        public static uint ToDriveFormat(int group, int index) => (uint)((256 * group) + index);

        /// <summary>
        ///     Gets the group and index numbers lowered from drive format.
        /// </summary>
        /// <param name="parameter">Parameter in drive format.</param>
        /// <returns>The parameter group and index numbers.</returns>
        public static Tuple<int, int> FromDriveFormat(uint parameter)
        {
            // Group 10, index 5 packs to 2560 + 5 = 2565; dividing by 256 gives 10 and masking the
            // low byte gives 5.
            var group = (int)(parameter / 256);
            // The index is limited to 0-255 by the mask, so any higher bits belong to the group.
            var index = (int)(parameter & 255);

            return new Tuple<int, int>(group, index);
        }

        /// <inheritdoc />
        public virtual void CopyFrom(uint value)
        {
            // The values are unpacked the same way as in the constructor taking a drive value, so
            // both paths split group and index identically.
            var parameter = FromDriveFormat(value);
            this.Group = parameter.Item1;
            this.Index = parameter.Item2;
        }
    }
}

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    using System;

    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

    /// <summary>
    /// Signal definition for unknown signal type.
    /// </summary>
    public class UnknownSignalDefinition : ISignalDefinition, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownSignalDefinition"/> class.
        /// </summary>
        /// <param name="value">The signal type specific definition.</param>
        public UnknownSignalDefinition(string value)
        {
            // The text is kept as given, so a null argument replaces the empty-string default with
            // null.
            this.Value = value;
        }

        /// <inheritdoc />
        public virtual string Value { get; } = string.Empty;

        /// <inheritdoc />
        public virtual object Clone() => new UnknownSignalDefinition(this.Value);

        /// <inheritdoc />
        public virtual ParameterAddress GetAddress(string boardIdentifier)
            => new ParameterAddress { BoardIdentyfier = boardIdentifier, RelativeAddress = this.Value };
    }
}

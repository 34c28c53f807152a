using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.DataLoggers.Signals
{
    /// <summary>
    /// This class creates the concrete object types inherting from <see cref="ISignalDefinition"/>.
    /// A concrete new instance is created from the string parameter. A <see cref="UnknownSignalDefinition"/>
    /// is created for a string that cann't be parse to signal definition.
    /// </summary>
    public class SignalDefinitionFactory : ISignalDefinitionFactory
    {
        /// <summary>
        /// Create and return an instance of <see cref="ISignalDefinition"/> from string.
        /// </summary>
        /// <param name="definition">The signal definition string</param>
        /// <returns>An instance of <see cref="ISignalDefinition"/></returns>
        public virtual ISignalDefinition Create(string definition)
        {
            ParameterSignalDefinition parameterSignalDefinition;
            ApplicationSignalDefinition applicationSignalDefinition;
            VariableSignalDefinition variableSignalDefinition;

            // The order of the checks sets precedence. A string accepted by more than one parser
            // becomes a parameter first, then an application signal, then a variable.
            if (ParameterSignalDefinition.TryParse(definition, out parameterSignalDefinition))
                return parameterSignalDefinition;

            if (ApplicationSignalDefinition.TryParse(definition, out applicationSignalDefinition))
                return applicationSignalDefinition;

            // Text that no parser accepts is still returned, wrapped as UnknownSignalDefinition.
            // Nothing is dropped and nothing is thrown here.
            if (VariableSignalDefinition.TryParse(definition, out variableSignalDefinition))
                return variableSignalDefinition;

            // This shall not happen normally, but we like to keep all the output
            // of this. those unparsable shall be solved afterwards.
            return new UnknownSignalDefinition(definition);
        }
    }
}

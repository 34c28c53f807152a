using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectorAPI;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// TriggerSettings viewmodel
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public interface ITriggerSettingsViewModel : INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Gets or sets the hysteresis.
        /// </summary>
        /// <value>
        /// The hysteresis.
        /// </value>
        float Hysteresis { get; set; }
        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        float Level { get; set; }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }
        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        TriggerPropertiesModel Properties { get; }
        /// <summary>
        /// Gets or sets the time level.
        /// </summary>
        /// <value>
        /// The time level.
        /// </value>
        UInt32 TimeLevel { get; set; }
        /// <summary>
        /// Gets or sets the trigger identifier.
        /// </summary>
        /// <value>
        /// The trigger identifier.
        /// </value>
        UInt16 TriggerId { get; set; }
        /// <summary>
        /// Gets the index of the trigger.
        /// </summary>
        /// <value>
        /// The index of the trigger.
        /// </value>
        UInt16 TriggerIndex { get; }
        
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        global::Core.Lib.BaseClass.TriggerType Type {get;set;}
        /// <summary>
        /// Gets or sets the variable.
        /// </summary>
        /// <value>
        /// The variable.
        /// </value>
        string Variable { get; set; }
        
        /// <summary>
        /// Gets the variable definition.
        /// </summary>
        /// <value>
        /// The variable definition.
        /// </value>
        ParameterSignalDefinition VariableDefinition { get; }
        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <value>
        /// The type of the variable.
        /// </value>
        SignalTypes VariableType { get;  }
    }
}

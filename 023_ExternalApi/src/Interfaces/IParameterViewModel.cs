using ExternalApi.Enums;
using System;
using System.ComponentModel;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Bindable view of one parameter, identified by Group and Index within ParentParameterSource.
    /// Value, Default, Min and Max are display strings. ValueAsObject gives the raw value, for
    /// example a double, int or string, for calculations. Type decides the widget used.
    /// Implementations raise PropertyChanged, so dispose instances to release their subscriptions.
    /// </summary>
    public interface IParameterViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether this instance is [bit mask].
        /// </summary>
        /// <value><c>true</c> if [bit mask]; otherwise, <c>false</c>.</value>
        bool BitMask { get; }

        bool ContChanging { get; }

        /// <summary>
        /// Default of the parameter value
        /// </summary>
        string Default { get; }

        /// <summary>
        /// Group of the parameter
        /// </summary>
        int Group { get; }

        /// <summary>
        /// Index of the parameter within the group
        /// </summary>
        int Index { get; }

        bool IsAtDefault { get; }

        bool IsCopySrc { get; }

        bool IsDummy { get; }

        bool IsLocked { get; }

        bool IsReadOnly { get; }

        bool IsSignal { get; }

        /// <summary>
        /// When this is false, Value should not be trusted.
        /// </summary>
        bool IsValueValid { get; }

        /// <summary>
        /// The maximum value
        /// </summary>
        string Max { get; }

        /// <summary>
        /// The minimum value.
        /// </summary>
        string Min { get; }

        /// <summary>
        /// Description of the parameter
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is no compare.
        /// </summary>
        /// <value><c>true</c> if [no compare]; otherwise, <c>false</c>.</value>
        bool NoCompare { get; }

        /// <summary>
        /// Gets the parent parameter source
        /// </summary>
        /// <value>
        /// The parent parameter source.
        /// </value>
        IDriveParameterSource ParentParameterSource { get; }

        /// <summary>
        /// Type of the parameter, indicates which kind of UI widget is shown
        /// </summary>
        DriveParameterType Type { get; }

        /// <summary>
        /// The unit
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// When this is true, Value follows a custom display format rather than the default one for
        /// Type.
        /// </summary>
        bool UseCustomDisplayFormat { get; }

        /// <summary>
        /// Current value of the parameter as string
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Current value of the parameter as plain object (e.g. double, int, string)
        /// </summary>
        object ValueAsObject { get; }
    }
}

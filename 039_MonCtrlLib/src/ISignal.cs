using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace MonCtrlLib
{
    /// <inheritdoc/>
    public interface ISignal
    {
        /// <inheritdoc/>
        double AlarmLimitHigh { get; set; }

        /// <inheritdoc/>
        double AlarmLimitLow { get; set; }

        /// <inheritdoc/>
        AppParameterDTO AppParameterDto { get; set; }

        /// <inheritdoc/>
        List<string> BitNames { get; set; }

        /// <inheritdoc/>
        int Channel { get; }

        /// <inheritdoc/>
        DisplayFormat DisplayFormat { get; set; }

        /// <inheritdoc/>
        int DriveNode { get; set; }

        /// <inheritdoc/>
        string FaceName { get; set; }

        /// <inheritdoc/>
        int Group { get; set; }

        /// <inheritdoc/>
        int Index { get; set; }

        /// <inheritdoc/>
        uint Mask { get; set; }

        /// <inheritdoc/>
        double MaxValue { get; set; }

        /// <inheritdoc/>
        double MinValue { get; set; }

        /// <summary>Offset and scale the monitor file carries per signal (written from the presenter's callers).</summary>
        double Offset { get; set; }

        /// <inheritdoc cref="Offset"/>
        double Scale { get; set; }

        /// <inheritdoc/>
        string Name { get; set; }

        /// <inheritdoc/>
        int Node { get; }

        /// <inheritdoc/>
        int NumberOfDecimals { get; }

        /// <inheritdoc/>
        ParameterDTO ParameterDto { get; set; }

        /// <summary>The parameter the signal shows: its drive parameter, else its application parameter</summary>
        ParameterBaseDTO Parameter { get; }
        
        /// <inheritdoc/>
        ParDataType ParDataType { get; set; }

        /// <inheritdoc/>
        IChartPen SignalPen { get; set; }

        /// <inheritdoc/>
        string Unit { get; set; }

        /// <inheritdoc/>
        UserDisplayFormat UserDisplayFormat { get; set; }

        /// <inheritdoc/>
        double ConvertRawValueToReal(uint rawData);

        /// <inheritdoc/>
        int GetStringAsValue(string s, out double value);

        /// <inheritdoc/>
        string GetValueAsString(double value);
    }
}

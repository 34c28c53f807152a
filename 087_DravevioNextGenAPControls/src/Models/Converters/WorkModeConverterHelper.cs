using Dravevio.NextGenAP.Core.Models;
using System;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    public static class WorkModeConverterHelper
    {
        /// <summary>
        /// EnterApplicationMode => PartialChange and ParameterChange => Edit BTI can used
        /// PartialChange => DataEntry BTI is unused
        /// ParameterChange => DataLogging BTI is unused
        /// others => Edit BTI is unused
        /// </summary>
        public static bool EditTabCanBeUsed(object value)
        {
            try
            {
                // A null or non-ApWorkMode value makes the cast throw, and the catch turns that
                // into false.
                return ((ApWorkMode)value == ApWorkMode.EnterApplicationMode || (ApWorkMode)value == ApWorkMode.ParameterChange || (ApWorkMode)value == ApWorkMode.DataEntry);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// PartialChange => Run BTI is unused
        /// </summary>
        public static bool RunTabCanBeUsed(object value)
        {
            try
            {
                // DataEntry and ParameterChange can never equal DataLogging, so both return false.
                // Every other mode returns true.
                if ((ApWorkMode)value == ApWorkMode.DataEntry || (ApWorkMode)value == ApWorkMode.ParameterChange)
                    return (ApWorkMode)value == ApWorkMode.DataLogging;
                return true;
            }
            catch (Exception)
            {
                // Null or non-ApWorkMode values end up here as false.
                return false;
            }
        }
    }
}

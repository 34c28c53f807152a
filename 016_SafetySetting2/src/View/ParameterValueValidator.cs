/*
 * Accepts a text as a parameter's new value. It rejects a null parameter and lets string
 * parameters take any text. Other texts must parse as a double under the given culture and lie
 * within Min to Max, both bounds included.
 */
using System.Globalization;
using SafetySetting2.Models;

namespace SafetySetting2.View
{
    public class ParameterValueValidator
    {
        public static bool Validate(SafetyParameter par, string newValue, CultureInfo cultureInfo)
        {
            double tmpDouble;
            if (par == null)
            {
                return false;
            }
            else if (par.ValueType == SafetyParameterType.String)
            {
                return true;
            }
            else if (double.TryParse(newValue, System.Globalization.NumberStyles.Float, cultureInfo, out tmpDouble))
            {
                // With Min 0 and Max 10, "10" passes and "10.5" fails; under NumberStyles.Float,
                // "1e1" parses as 10.
                return (tmpDouble >= par.MinAsDouble && tmpDouble <= par.MaxAsDouble);
            }
            return false;
        }
    }
}

namespace SafetySetting2.Models
{
    /// <summary>
    /// The range check of a limited value, used by the indexer, by Save and by the model manager.
    /// </summary>
    internal partial class LimitedValueModel<TValue>
    {
        /// <summary>
        /// The error the current value has, whether or not the UI shows it; empty when none.
        /// </summary>
        public string ActualErrorMessage()
        {
            return this.ValidateValue();
        }

        private string ValidateValue()
        {
            if (this.Value == null)
            {
                return Resources.MessageInvalidParameterException;
            }

            if (this.Value.CompareTo(this.MinValue) < 0)
            {
                return Resources.MessageBelowMinValule;
            }

            if (this.Value.CompareTo(this.MaxValue) > 0)
            {
                return Resources.MessageOverMaxValule;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// The culture the parameter values are written in (the one SafetyParameter parses them with).
    /// </summary>
    internal static class CultureStrings
    {
        public const string CultureInfo = "en-US";
    }
}

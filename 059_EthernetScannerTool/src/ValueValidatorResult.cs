namespace EthernetScannerTool
{
    /// <summary>
    ///     Represents the result of validation.
    /// </summary>
    public class ValueValidatorResult
    {
        /// <summary>
        /// Produced by IntegerValueValidator. OriginalValue is the raw input and TrimmedValue is
        /// the value to show after clamping. IsInRange is the only flag with a public setter.
        /// </summary>
        public ValueValidatorResult(bool isParseable, bool isInRange, bool isCorrectFormat, string originalValue, string trimmedValue)
        {
            IsParseable = isParseable;
            IsInRange = isInRange;
            IsCorrectFormat = isCorrectFormat;
            OriginalValue = originalValue;
            TrimmedValue = trimmedValue;
        }

        /// <summary>
        ///     Gets a value indicating whether Is case sensitive Is correct format.
        /// </summary>
        public bool IsCorrectFormat { get; private set; }

        /// <summary>
        ///     Gets or sets a value indicating whether Is case sensitive Is Is In Range.
        /// </summary>
        public bool IsInRange { get; set; }

        /// <summary>
        ///     Gets a value indicating whether Is case sensitive Is parseable.
        /// </summary>
        public bool IsParseable { get; private set; }

        /// <summary>
        ///     Gets Original Value.
        /// </summary>
        public string OriginalValue { get; private set; }

        /// <summary>
        ///     Gets Trimmed Value.
        /// </summary>
        public string TrimmedValue { get; private set; }
    }
}

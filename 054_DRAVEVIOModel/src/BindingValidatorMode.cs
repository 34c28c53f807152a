namespace DRAVEVIO.Model
{
    /// <summary>
    /// Define mode to be checked by Binding Value Validator
    /// </summary>
    public enum BindingValidatorMode
    {
        /// <summary>
        /// Actual Drive mode will be checked
        /// </summary>
        Drive,
        /// <summary>
        /// CFR package Mode will be checked
        /// </summary>
        CFR,
    }
}

namespace DRAVEVIO.Model
{
    /// <summary>
    /// Configuration interface of Signal and Parameter elements repetitive logic
    /// </summary>
    public interface IDataBindingConfig
    {
        /// <summary>
        /// Gets the DataBinding value or expression used to set signal/parameter name.
        /// </summary>
        /// <value>The data binding.</value>
        string DataBinding { get; }
    }
}

namespace Core.Lib.Xaml
{
    /// <summary>
    /// Specifies how the items of a <see cref="MultiSelectComboBox"/> should behave.
    /// </summary>
    public interface IMultiSelectComboBoxItem
    {
        /// <summary>
        /// Gets automation id for checkbox.
        /// </summary>
        string CheckboxAutomationId { get; }

        /// <summary>
        /// Gets or sets selected state of the item
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets displayed text of the item.
        /// </summary>
        string Title { get; }
    }
}

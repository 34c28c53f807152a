namespace SafetySetting2.ViewModel.LedIndicator
{
    using System.Windows;

    /// <summary>Keys of the texts the IO display shows, held in the application's resources.</summary>
    internal enum VisualString
    {
        General_Firmware,
        LedIndicator_X113,
        LedIndicator_X114
    }

    internal static class VisualStringExtensions
    {
        /// <summary>The resource stored under the key, or the default when there is none of type T.</summary>
        internal static T GetValueOfType<T>(this IoDisplayStatusViewModel _, VisualString key)
        {
            return Application.Current?.TryFindResource(key.ToString()) is T value ? value : default(T);
        }
    }
}

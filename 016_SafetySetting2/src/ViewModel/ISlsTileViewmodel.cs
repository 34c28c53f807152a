namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Marks the tiles of the safe-limited-speed functions, so the main view model can tell whether
    /// any of them is active.
    /// </summary>
    internal interface ISlsTileViewmodel
    {
    }
}

using System;

namespace DRAVEVIO.CommonUX
{
    /// <summary>
    /// Tells the controls that the application's theme changed, so that they apply their styles again.
    /// </summary>
    public static class Themes
    {
        public static event EventHandler ThemeChanged;
    }
}

using System.Collections.Generic;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Основная область для всех плагинов приложения
    /// </summary>
    public class LayoutRoot
    {
        /// <summary>
        /// Список модулей, размещенных на основной области
        /// </summary>
        public List<LayoutModule> Modules { get; }

        /// <summary>
        /// Plain flag stored with the layout; nothing in this class reads it.
        /// </summary>
        public bool LayoutMode { get; set; }

        public LayoutRoot()
        {
            // The list is created once and the getter has no setter, so callers change its
            // contents but never replace it.
            Modules = new List<LayoutModule>();
        }
    }
}

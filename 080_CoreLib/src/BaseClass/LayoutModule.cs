using System;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// класс плагинов на рабочем поле приложения
    /// </summary>
    public class LayoutModule
    {
        /// <summary>
        /// высота модуля
        /// </summary>
        public double Height { get; set; }

        public double Left { get; set; }

        /// <summary>
        /// Имя модуля (представления, которые приложение покажет своим пользователям)
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Сериализованное состояние модуля
        /// </summary>
        public string SerializedState { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }
        /// <summary>
        /// The string properties start empty rather than null, while the sizes and positions start
        /// at zero.
        /// </summary>
        public LayoutModule()
        {
            Title = String.Empty;
            ModuleName = String.Empty;
            SerializedState = String.Empty;
        }
    }
}

using System;
using System.ComponentModel;
using System.Windows;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Базовый класс для всех ViewModel приложения
    /// </summary>
    public class ViewModelBase<T> : PropertyNotifyingViewModel
        where T : FrameworkElement
    {
        /// <summary>
        /// Set once in the constructor through the private setter; it may be null, and then no
        /// DataContext is bound.
        /// </summary>
        private T view;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ViewModelBase(T view)
        {
            View = view;

            // Runs after View is assigned, so a non-null view gets this instance as its
            // DataContext.
            Init();
        }

        /// <summary>
        /// Представление (View)
        /// </summary>
        public T View
        {
            get => view;
            private set => view = value;
        }

        /// <summary>
        /// Выполнить действие асинхронно в фоновом режиме
        /// </summary>
        protected static void ExecuteInBackground(Action action)
        {
            var worker = new BackgroundWorker();

            // An exception thrown by the action is kept on the worker and never rethrown here,
            // since RunWorkerCompleted is not handled.
            worker.DoWork += (o, ea) => action();
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Выполнить действие в потоке пользовательского интерфейса
        /// </summary>
        protected void ExecuteInUiThread(Action action)
        {
            // Invoke blocks the caller until the action has run on the view's dispatcher thread,
            // and it throws if View is null.
            View.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
        }

        /// <summary>
        /// Получить XPath запрос для локализации
        /// </summary>
        protected string GetLocalizationXPath(string identifier)
        {
            // Example: in namespace Core.Lib.Devices with identifier "Title", this gives
            // "/Localization//DevicesTitle" because no separator is inserted.
            return $@"/Localization//{GetType().Namespace.Replace(@"Core.Lib.", @"")}{identifier}";
        }

        /// <summary>
        /// Инициализировать свойства и привязки
        /// </summary>
        private void Init()
        {
            if (View != null)
                View.DataContext = this;
        }

    }
}

// Stand-in for Prism 5 (Microsoft.Practices.Prism.Commands): written from the suite's callers.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>A command that calls the given delegates; CanExecuteChanged is raised on request.</summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null) throw new ArgumentNullException(nameof(executeMethod));
            execute = executeMethod;
            canExecute = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>Set by the callers; the command itself does not read it.</summary>
        public bool IsActive { get; set; }

        public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

        /// <summary>
        /// Handlers are held strongly here, while Prism keeps them as weak references and raises
        /// them on the UI thread.
        /// </summary>
        protected virtual void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => canExecute(parameter);

        void ICommand.Execute(object parameter) => execute(parameter);

        protected bool CanExecute(object parameter) => canExecute(parameter);

        protected void Execute(object parameter) => execute(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
            if (executeMethod == null || canExecuteMethod == null) throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute() => Execute(null);

        public bool CanExecute() => CanExecute(null);
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, o => true) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod(Cast(o)), o => canExecuteMethod(Cast(o)))
        {
            if (executeMethod == null || canExecuteMethod == null) throw new ArgumentNullException(nameof(executeMethod));
        }

        /// <summary>
        /// A null parameter becomes default(T) here; Prism instead rejects non-nullable value types
        /// for T in its constructor.
        /// </summary>
        private static T Cast(object o) => o == null ? default(T) : (T)o;

        public void Execute(T parameter) => base.Execute(parameter);

        public bool CanExecute(T parameter) => base.CanExecute(parameter);
    }
}

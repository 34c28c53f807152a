/*
 * Adds menu bar commands by module, translation path, Prism delegate command, input binding,
 * category and command parameter.
 */
namespace Core.Lib.Interface {
    using System.Windows.Input;

    using Core.Lib.BaseClass;

    using Microsoft.Practices.Prism.Commands;

    public interface IMenuBar {
        #region Public Methods

        /// <summary>
        /// This overload also takes an automation id, which the next one omits.
        /// </summary>
        void Add(string moduleName, string fullTranslationXPath, DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter, string automationId);

        void Add(string moduleName, string fullTranslationXPath, DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter);

        #endregion Public Methods
    }
}

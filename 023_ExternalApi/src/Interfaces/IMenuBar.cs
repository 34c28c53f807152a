using ExternalApi.Enums;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Adds entries to the host menubar for module plugins. The entry text comes from a full
    /// translation path, so it follows language changes. inputBinding supplies the keyboard
    /// shortcut. commandParameter is passed to the command when it runs. The six-argument overload
    /// takes no automationId, so UI automation cannot address those entries by a unique identifier.
    /// </summary>
    public interface IMenuBar
    {
        /// <summary>
        /// Add menu point to the menubar for drive module plugins
        /// </summary>
        /// <param name="moduleName"></param>
        /// <param name="fullTranslationXPath"></param>
        /// <param name="command"></param>
        /// <param name="inputBinding"></param>
        /// <param name="type">category where it will be added</param>
        /// <param name="commandParameter"></param>
        /// <param name="automationId">element’s unique identifier</param>
        void Add(string moduleName,
                                string fullTranslationXPath,
                                DelegateCommand<object> command,
                                InputBinding inputBinding,
                                MenubarCategory type,
                                object commandParameter,
                                string automationId);

        /// <param name="moduleName">Module Name</param>
        /// <param name="fullTranslationXPath">Translation Key</param>
        /// <param name="command">Executed Command</param>
        /// <param name="inputBinding">Keyboard Shortcut</param>
        /// <param name="type">Parent Menu Category</param>
        /// <param name="commandParameter">Command Parameters</param>
        void Add(string moduleName,                                 
                                string fullTranslationXPath,                                 
                                DelegateCommand<object> command,                                 
                                InputBinding inputBinding,                                 
                                MenubarCategory type,                                 
                                object commandParameter);
    }
}

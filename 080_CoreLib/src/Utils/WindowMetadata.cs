/*
 * Immutable record of one open window: its id, identifier, module, title XPath, view model, and
 * callbacks for disposal and state serialization. Optional arguments default to empty strings and
 * null.
 */
namespace Core.Lib.Utils
{
    using System;

    using Core.Lib.Interface;

    public class WindowMetadata
    {
        private readonly Action<Guid> disposeMethod;

        private readonly string identifier;

        private readonly string moduleName;

        private readonly Func<string> serializedState;

        private readonly string titleXPath;

        private readonly IViewModel viewModel;

        private readonly Guid windowId;

        public WindowMetadata(Guid windowId, string identifier = "", string moduleName = "", string titleXPath = "", IViewModel viewModel = null, Func<string> serializedState = null, Action<Guid> disposeMethod = null)
        {
            this.windowId = windowId;
            this.identifier = identifier;
            this.moduleName = moduleName;
            this.titleXPath = titleXPath;
            this.viewModel = viewModel;

            // Without a delegate, the state is read from the view model each time the delegate is
            // invoked, so a view model must be supplied in that case.
            if (serializedState == null)
                this.serializedState = () => ViewModel.SerializedState;
            else this.serializedState = serializedState;

            this.disposeMethod = disposeMethod;
        }

        public Action<Guid> DisposeMethod => this.disposeMethod;

        public string Identifier => this.identifier;

        public string ModuleName => this.moduleName;

        public Func<string> SerializedState => this.serializedState;

        public string TitleXPath => this.titleXPath;

        /// <summary>
        /// Each access returns a new delegate that reads the view model's view only when it is
        /// invoked.
        /// </summary>
        public Func<IView> View => () => ViewModel.View;

        public IViewModel ViewModel => this.viewModel;

        public Guid WindowId => this.windowId;
    }
}

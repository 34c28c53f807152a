/*
 * Describes a module's UI lifecycle: StartUp builds a view from serialized state and can set a
 * serializing delegate through its ref parameter, and CanClose and ShutDown end the lifecycle.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IModulePresentation {
        #region Properties

        string ModuleName { get; }

        string SerializedState { get; }

        #endregion Properties

        #region Public Methods and Operators

        bool CanClose();

        void ShutDown();

        IView StartUp(string serializedState, ref Func<string> serialize);

        #endregion Public Methods and Operators
    }
}

/*
 * Marks a class as a MEF export of IDialogWindow tied to a view model type and an optional name,
 * which ViewDialogFactory reads back by reflection. Repeating the attribute lets one window serve
 * several view models or names.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Core.Factories
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ViewDialogExportAttribute : ExportAttribute
    {
        private readonly Type _viewModelType;
        /// <summary>
        /// The name is not passed to MEF, so only the factory matches on it.
        /// </summary>
        private readonly string _contractName;

        /// <summary>Exports the window as a dialog for the view model type, under an optional name.</summary>
        public ViewDialogExportAttribute(Type viewModelType, string contractName = null) : base(typeof(Interfaces.IDialogWindow))
        {
            _viewModelType = viewModelType;
            _contractName = contractName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Type GetViewModelType()
        {
            return _viewModelType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetContractName()
        {
            return _contractName;
        }
    }
}

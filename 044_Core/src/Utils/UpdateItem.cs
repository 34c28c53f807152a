/*
 * Holds one immutable bundle of a window id, an OPC address string and a ParameterViewModel, all
 * set once in the constructor.
 */
namespace Core.Utils
{
    using System;

    using Lib.BaseClass;

    internal class UpdateItem
    {
        private readonly Guid windowId;
        private readonly ParameterViewModel viewModel;
        private readonly string opcAddress;

        /// <summary>
        /// The id comes first here, while the fields list it last. No argument is checked, so null
        /// values are stored as given.
        /// </summary>
        public UpdateItem(Guid id, string opcAddress, ParameterViewModel viewModel)
        {
            this.opcAddress = opcAddress;
            this.viewModel = viewModel;
            this.windowId = id;
        }

        public string OpcAddress
        {
            get
            {
                return this.opcAddress;
            }
        }

        public ParameterViewModel ViewModel
        {
            get
            {
                return this.viewModel;
            }
        }

        public Guid WindowId
        {
            get
            {
                return this.windowId;
            }
        }
    }
}

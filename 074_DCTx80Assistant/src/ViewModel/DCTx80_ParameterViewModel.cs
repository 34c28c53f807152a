/*
 * Wraps a ParameterViewModel for the assistant. The constructor builds a model parameter tied to
 * this wrapper, asks the assistant for a data item, and subscribes to the wrapped view model's
 * property changes. Each later Value change is pushed into the model parameter. DisposeParameter
 * removes that subscription and returns the data item to the assistant, so it is the call that
 * ends a wrapper's use.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

using DCTx80_Assistant.Model;

using System.ComponentModel;

namespace DCTx80_Assistant.ViewModel
{
    public class DCTx80_ParameterViewModel
    {
        #region constructor

        public DCTx80_ParameterViewModel(ParameterViewModel parameterViewModel, DCTx80_AssistantViewModel assistantViewModel)
        {
            ParameterViewModel = parameterViewModel;
            AssistantViewModel = assistantViewModel;

            Parameter = new DCTx80_Assistant.Model.DCTx80_Parameter(this);

            DataItem = AssistantViewModel.CreateDataItem(ParameterViewModel);
            // Subscribed last, after Parameter is assigned, because the handler dereferences
            // Parameter.
            ParameterViewModel.PropertyChanged += ParameterViewModel_PropertyChanged;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Provides access to the assistant view model
        /// </summary>
        public DCTx80_AssistantViewModel AssistantViewModel { get; set; }

        /// <summary>
        /// ListBox cell interacts with this data item
        /// </summary>
        public IDataItem DataItem { get; set; }

        public DCTx80_Assistant.Model.DCTx80_Parameter Parameter { get; set; }

        /// <summary>
        /// Provides access to the parameter view model
        /// </summary>
        public ParameterViewModel ParameterViewModel { get; set; }
        #endregion

        #region public methods

        public void DisposeParameter()
        {
            // Disable the change handler for this parameter
            ParameterViewModel.PropertyChanged -= ParameterViewModel_PropertyChanged;

            AssistantViewModel.DisposeDataItem(DataItem);
        }
        #endregion

        private void ParameterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes reach the model parameter; every other property notification is
            // ignored.
            if (e.PropertyName.Equals("Value"))
            {
                Parameter.UpdateOriginalValue(ParameterViewModel.Value);
            }
        }
    }
}

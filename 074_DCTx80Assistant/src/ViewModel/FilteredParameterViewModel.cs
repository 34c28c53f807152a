/*
 * Adds a list of value-list items to the parameter wrapper. Construction is left entirely to the
 * base class, so the list stays null until a caller assigns it.
 */
using Core.Lib.BaseClass;

using System.Collections.Generic;

namespace DCTx80_Assistant.ViewModel
{
    public class FilteredParameterViewModel : DCTx80_ParameterViewModel
    {
        #region private members

        private List<ValueListItem> filteredValueList;
        #endregion

        #region constructor

        public FilteredParameterViewModel(ParameterViewModel parameterViewModel, DCTx80_AssistantViewModel assistantViewModel) 
            : base(parameterViewModel, assistantViewModel)
        {           
        }
        #endregion

        #region public properties

        public List<ValueListItem> FilteredValueList { get => filteredValueList; set => filteredValueList = value; }
        #endregion
    }
}

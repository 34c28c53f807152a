/*
 * Holds the leg control mode and leg cycle time parameter wrappers, plus a list of integers that
 * starts empty.
 */
using System.Collections.Generic;

namespace DCTx80_Assistant.ViewModel
{
    public class LegControlParameterViewModel
    {
        #region public properties

        public List<int> CycleTimeDisabling { get; set; } = new List<int>();
        public FilteredParameterViewModel ParameterViewModelLegControlMode { get; set; }
        public DCTx80_ParameterViewModel ParameterViewModelLegCycleTime { get; set; }
        #endregion
    }
}

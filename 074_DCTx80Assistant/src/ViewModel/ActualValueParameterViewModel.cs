namespace DCTx80_Assistant.ViewModel
{
    /// <summary>
    /// One row of actual values: a common name and one parameter per leg.
    /// </summary>
    public class ActualValueParameterViewModel
    {
        public string CommonNameForLegs { get; set; }

        /// <summary>The name the row's view binds.</summary>
        public string Name => CommonNameForLegs;

        public DCTx80_AssistantViewModel AssistantViewModel { get; set; }
        public DCTx80_ParameterViewModel ParameterViewModelLeg1 { get; set; }
        public DCTx80_ParameterViewModel ParameterViewModelLeg2 { get; set; }
        public DCTx80_ParameterViewModel ParameterViewModelLeg3 { get; set; }
    }
}

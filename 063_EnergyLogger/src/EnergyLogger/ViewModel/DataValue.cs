namespace EnergyLogger.ViewModel
{
    /// <summary>One parameter value of a load analyzer logger (a bar of its chart), numbered from 1.</summary>
    public class DataValue
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public double Value { get; set; }
    }
}

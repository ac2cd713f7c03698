namespace XPlaneConnector
{
    /// <summary>One simulator dataref: its path, units, description, the rate it is asked for, and its last value.</summary>
    public class DataRefElement
    {
        public string DataRef { get; set; }
        public string Units { get; set; }
        public string Description { get; set; }
        public int Frequency { get; set; }
        public float Value { get; set; }
    }
}

namespace TorveNor.ServiceLayer.Services.ContextData
{
    /// <summary>A named value of flow or form data.</summary>
    public class DataPair
    {
        public DataPair() { }

        public DataPair(string name, object outputValue)
        {
            Name = name;
            OutputValue = outputValue;
        }

        public string Name { get; set; }
        public object OutputValue { get; set; }

        public override string ToString()
        {
            return Name + "=" + OutputValue;
        }
    }
}

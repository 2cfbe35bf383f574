using System;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>
    /// One named, typed piece of data a step takes in or gives out.
    /// </summary>
    public class DataDescription
    {
        public DataDescription(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; private set; }
        public string Name { get; private set; }
    }
}

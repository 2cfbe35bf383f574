using System;

namespace TorveNor.Design.Flow
{
    /// <summary>Registers a step class in the flow designer's toolbox under its name and category path.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoRegisterStepAttribute : Attribute
    {
        public AutoRegisterStepAttribute(string name, params string[] categories)
        {
            Name = name;
            Categories = categories;
        }

        public string Name { get; private set; }
        public string[] Categories { get; private set; }
    }
}

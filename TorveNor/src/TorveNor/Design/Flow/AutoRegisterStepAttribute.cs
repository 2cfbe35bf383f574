using System;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// Registers the class as a flow step named Name in the toolbox under Categories.
    /// </summary>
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

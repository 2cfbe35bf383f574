using System;

namespace TorveNor.Design.Flow
{
    /// <summary>
    /// Registers the class as a step of agent flows, named Name under Categories.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoRegisterAgentFlowElementStepAttribute : Attribute
    {
        public AutoRegisterAgentFlowElementStepAttribute(string name, params string[] categories)
        {
            Name = name;
            Categories = categories;
        }

        public string Name { get; private set; }
        public string[] Categories { get; private set; }
    }
}

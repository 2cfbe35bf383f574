using TorveNor.Data.ORMapper;

namespace TorveNor.Design
{
    /// <summary>A flow step class found by <see cref="AutoRegisterElementHelper"/> (table auto_registered_element).</summary>
    [ORMEntity]
    public class AutoRegisteredElement : BaseORMEntity
    {
        /// <summary>The class's full name.</summary>
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string EntityName { get; set; }

        [ORMField]
        public string[] Categories { get; set; }

        [ORMField]
        public string AssemblyName { get; set; }

        /// <summary>True for a step of agent flows ([AutoRegisterAgentFlowElementStep]).</summary>
        [ORMField]
        public bool IsAgentStep { get; set; }
    }
}

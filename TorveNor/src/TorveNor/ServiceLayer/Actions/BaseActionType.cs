using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Actions.TypeDefinitions;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>
    /// An action the server offers on an entity or folder, with the handler that runs it in each client; its
    /// header is what lists show of it.
    /// </summary>
    [DataContract]
    [KnownType(typeof(AddEntityAction))]
    [KnownType(typeof(TorveNor.Design.Flow.Service.Execution.RunFlowWithFormAction))]
    public class BaseActionType : ActionHeader
    {
        [DataMember]
        public CLIActionHandler CLIActionHandler { get; set; }
        [DataMember]
        public WebFormActionHandler WebFormActionHandler { get; set; }
        /// <summary>The portal's view that runs the action (its handler name); none: the view named after the action's type.</summary>
        [DataMember] public MvcActionHandler MvcActionHandler { get; set; }
        [DataMember] public RefreshScope RefreshScope { get; set; }
        [DataMember] public bool RequiresLeaseCheck { get; set; }
        [DataMember] public ServerActionHandler ServerActionHandler { get; set; }
        /// <summary>The action's sort order (its header's Or).</summary>
        public int Order { get { return Or; } set { Or = value; } }

        private static System.Type[] knownTypes;

        /// <summary>The action types of the loaded assemblies, found once until <see cref="InvalidateKnownTypesCacheBAT"/>.</summary>
        public static System.Type[] GetKnownTypes()
        {
            return knownTypes ?? (knownTypes = TorveNor.Utilities.TypeUtilities.FindAllPublicTypes(typeof(BaseActionType)));
        }

        /// <summary>Drops the known action types, found again when next asked (after modules brought new ones).</summary>
        public static void InvalidateKnownTypesCacheBAT()
        {
            knownTypes = null;
        }
    }
}

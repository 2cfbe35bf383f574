using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    /// <summary>
    /// This is the model that will be serialized and given to the client when the rule designer loads.
    /// </summary>
    public class RuleDesignerModel : AbstractDesignersModel
    {
        /// <summary>
        /// The local id of the rule that we are creating here.
        /// </summary>
        public string RuleId { get; set; }
        /// <summary>
        /// The build session ID of the rule that is being edited.
        /// </summary>
        public string RuleSessionId { get; set; }

        /// <summary>
        /// The property editor comes first in the group. SideBarGroup picks the first
        /// IDesignerContextEditor it finds and loads the editing context into it.
        /// </summary>
        public override void LoadSideBarGroup()
        {
            var propertyEditorSideBar = new PropertyEditorSideBar("RULE PROPERTIES");
            var messages = new SidebarMessages("MESSAGES");
            var explorer = new SidebarExplorer("EXPLORER");

            var sideBarItems = new SideBarItem[] { propertyEditorSideBar, messages , explorer };
            this.SideBarGroup = new SideBarGroup(sideBarItems);
        }

        /// <summary>
        /// The rule's edit context has to be registered as an editor before a snapshot can be
        /// taken. The registered id, not the rule's own context id, becomes EditingContextID.
        /// </summary>
        protected override ContextProviderNodeModel EditingContextLoader()
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var contextId = ServiceHolder.RuleEditService.GetEditContextForRule(userContext, this.RuleSessionId);
            var editingContextId = ServiceHolder.ContextProviderService.RegisterEditor(userContext, contextId);
            ContextProviderNode node = ServiceHolder.ContextProviderService.GetSnapshot(userContext, editingContextId);
            var model = new ContextProviderNodeModel()
            {
                EditingContextID = editingContextId,
                ContextProviderNode = node
            };
            return model;
        }
    }
}

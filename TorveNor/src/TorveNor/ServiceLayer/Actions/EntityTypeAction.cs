/*
 * Maps one row of entity_type_action to an ORM entity and turns it into the BaseActionType that
 * the action contracts exchange. ToAction copies the flags across as they are. It also derives the
 * handler objects from the two handler-name columns, so an empty or null name leaves no handler at
 * all.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions.Common;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>
    /// An action offered on every entity of a type (table entity_type_action), by the kind of action it is: the portal's
    /// view that runs it (MvcHandlerName) and the server handler class its common actions run.
    /// </summary>
    [ORMEntity("entity_type_action")]
    public class EntityTypeAction : BaseORMEntity
    {
        /// <summary>
        /// The primary key, so each action unique name has one row.
        /// </summary>
        [ORMPrimaryKeyField("action_unique_name")]
        public string ActionUniqueName { get; set; }
        [ORMField("entity_type_name")]
        public string EntityTypeName { get; set; }
        [ORMField("name")]
        public string Name { get; set; }
        [ORMField("category")]
        public string Category { get; set; }
        [ORMField("action_type")]
        public EntityActionType ActionType { get; set; }
        [ORMField("mvc_handler_name")]
        public string MvcHandlerName { get; set; }
        [ORMField("server_handler_class_name")]
        public string ServerHandlerClassName { get; set; }
        [ORMField("is_default_grid_action")]
        public bool IsDefaultGridAction { get; set; }
        [ORMField("is_shown_in_preview")]
        public bool IsShownInPreview { get; set; }
        [ORMField("show_description_on_report")]
        public bool ShowDescriptiononReport { get; set; }
        [ORMField("allow_manual_execution")]
        public bool AllowManualExecution { get; set; }
        /// <summary>
        /// Kept as the enum value and passed to BaseActionType unchanged by ToAction.
        /// </summary>
        [ORMField("group_action_strategy_type")]
        public GroupActionStrategyType GroupActionStrategyType { get; set; }
        [ORMField("is_folder")]
        public bool IsFolder { get; set; }
        [ORMField("navigatable")]
        public bool Navigatable { get; set; }

        /// <summary>
        /// Builds a new BaseActionType on every call. Categories always holds exactly one element,
        /// Category, even when Category is null, which gives a one-element array containing null.
        /// </summary>
        public BaseActionType ToAction()
        {
            // HT is "HM" only when MvcHandlerName is non-empty, and MvcActionHandler follows the
            // same test. For example, MvcHandlerName "" gives HT "" and MvcActionHandler null.
            // ServerActionHandler is likewise null for an empty or null ServerHandlerClassName.
            return new BaseActionType()
            {
                ActionUniqueName = ActionUniqueName, Name = Name, Category = Category, Categories = new[] { Category }, IsDefaultGridAction = IsDefaultGridAction,
                HT = string.IsNullOrEmpty(MvcHandlerName) ? "" : "HM",
                IsShownInPreview = IsShownInPreview, ShowDescriptiononReport = ShowDescriptiononReport, AllowManualExecution = AllowManualExecution,
                GroupActionStrategyType = GroupActionStrategyType, IsFolder = IsFolder, Navigatable = Navigatable,
                MvcActionHandler = string.IsNullOrEmpty(MvcHandlerName) ? null : new MvcActionHandler() { HandlerName = MvcHandlerName },
                ServerActionHandler = string.IsNullOrEmpty(ServerHandlerClassName) ? null : new ServerActionHandler() { ClassName = ServerHandlerClassName }
            };
        }
    }
}

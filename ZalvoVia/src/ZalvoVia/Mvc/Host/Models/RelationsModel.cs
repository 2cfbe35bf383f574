/*
 * Builds tree models that list the relations of an account, a group or a relation info.
 * ViewRelationsTreeModel.Initialize reads the current user context and then loads inside that same
 * call: it asks the relation service for the source entity's relations, looks up each target's
 * name and the relation info's name, and turns each relation into a ViewRelationsNodeModel. Each
 * node wraps a new ViewRelationsTreeModel for its target entity, so opening a node repeats the
 * same lookup one level deeper. The root node wraps the model for the starting entity and has an
 * empty label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Groups;
using TorveNor.ServiceLayer.Services.Relations;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// A plain holder whose Nodes stays null until it is assigned.
    /// </summary>
    public class RelationsTreeModel
    {
        IHtmlNodeModel[] nodes;

        public IHtmlNodeModel[] Nodes
        {
            get { return nodes; }
            set { nodes = value; }
        }
        public RelationsTreeModel()
        {

        }
    }

    /// <summary>
    /// Wraps the tree model for the starting entity; its children come from that model, and its
    /// label is blank.
    /// </summary>
    public sealed class ViewRelationsRootNodeModel
        : HtmlNodeModelBase<ViewRelationsTreeModel>
    {
        public ViewRelationsRootNodeModel(ViewRelationsActionSourceType sourceType, string sourceId) :
            base(new ViewRelationsTreeModel(sourceType, sourceId))
        {
            Label = string.Empty;
        }
    }


    public sealed class ViewRelationsNodeModel
        : HtmlNodeModelBase<ViewRelationsTreeModel>
    {
        public ViewRelationsNodeModel(
            ViewRelationsActionSourceType sourceRelationType,
            string relationName,
            ViewRelationsActionSourceType sourceType,
            string sourceId,
            string sourceName)
            : base(new ViewRelationsTreeModel(sourceType, sourceId))
        {
            // Example: Account, "Manager", Group, id, "Sales" gives "[Account relation]
            // --Manager--> [Group] Sales"; the enums print by name.
            Label = string.Format("[{0} relation] --{3}--> [{1}] {2}", sourceRelationType, sourceType, sourceName, relationName);
        }
    }

    public class ViewRelationsTreeModel
        : IHtmlTreeAsyncModel
    {
        #region Public Types

        #endregion

        #region Public Properties

        /// <summary>
        /// Three states: null means not started or failed, false means loading, and true means
        /// loaded.
        /// </summary>
        bool? initialized = null;
        IHtmlNodeModel[] nodes = null;
        ViewRelationsActionSourceType sourceType;
        string sourceId;
        AbstractUserContext userContext;

        public AbstractUserContext UserContext
        {
            get { return userContext; }
            set { userContext = value; }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewRelationsTreeModel(ViewRelationsActionSourceType sourceType, string sourceId)
        {
            this.sourceType = sourceType;
            this.sourceId = sourceId;
        }

        #endregion

        #region IHtmlTreeModel implementation

        public void Initialize()
        {
            // Runs once per instance unless loading failed, because a failure resets the value
            // to null.
            if (initialized.HasValue)
                return;

            // Setting false before loading makes a repeated Initialize during the load return at
            // the check above.
            initialized = false;
            // Every service call in the load uses this captured context.
            UserContext = ContextHolder.GetCurrentUserContext();
            InitializeAsync();
        }

        private void InitializeAsync()
        {
            try
            {
                var client = new RelationServiceClient();

                Relation[] relationsForEntity = null;

                // A source type outside these three branches leaves relationsForEntity null, which
                // produces an empty node list that is still marked as initialized.
                if (sourceType == ViewRelationsActionSourceType.Account)
                    relationsForEntity = client.GetRelationsForAccount(userContext, sourceId, true);
                else if (sourceType == ViewRelationsActionSourceType.Group)
                    relationsForEntity = client.GetRelationsForGroup(userContext, sourceId);
                else if (sourceType == ViewRelationsActionSourceType.RelationInfo)
                    relationsForEntity = client.GetRelationsByRelationInfoId(userContext, sourceId);;

                var nodesList = new List<IHtmlNodeModel>();

                foreach (Relation relation in relationsForEntity ?? new Relation[0])
                {
                    // Stays "n/a" when the relation type is neither Account nor Group, or when the
                    // target lookup returns null.
                    var targetName = "n/a";

                    if (relation.RelationType == RelationType.Account)
                    {
                        var account = new AccountServiceClient().GetByID(userContext, relation.ToAccountId);
                        if (account != null)
                            targetName = account.EntityName;
                    }
                    else if (relation.RelationType == RelationType.Group)
                    {
                        var group = new GroupServiceClient().GetByID(userContext, relation.ToGroupId);
                        if (group != null)
                            targetName = group.EntityName;
                    }

                    // The relation name comes from the same relation client; a null result gives
                    // the label "n/a".
                    var relationInfo = client.GetByID(userContext, relation.RelationInfoId);

                    // The first argument depends on the runtime class of the relation, while the
                    // target type and id depend on RelationType: for example, an Account type uses
                    // ToAccountId.
                    nodesList.Add(
                        new ViewRelationsNodeModel(
                            relation is AccountRelation ? ViewRelationsActionSourceType.Account : ViewRelationsActionSourceType.Group,
                            relationInfo == null ? "n/a" : relationInfo.EntityName,
                            relation.RelationType == RelationType.Account ? ViewRelationsActionSourceType.Account : ViewRelationsActionSourceType.Group,
                            relation.RelationType == RelationType.Account ? relation.ToAccountId : relation.ToGroupId,
                            targetName
                        )
                    );
                }

                // Nodes are published only after every relation has been processed, so a failure
                // partway through never exposes a partial list.
                nodes = nodesList.ToArray();

                initialized = true;
            }
            catch (Exception)
            {
                // nodes keeps its previous value, so Nodes returns an empty array on a first
                // failure.
                initialized = null;
            }
        }

        public event EventHandler Initialized;
        public event EventHandler<HtmlTreeAsyncModelErrorArgs> InitializeError; // the built IHtmlTreeAsyncModel (Models/Tree) has the error event

        public bool IsInitialized
        {
            // Reads false both while loading and after a failed load.
            get { return initialized == true; }
        }

        public IHtmlNodeModel[] Nodes
        {
            // Returns an empty array rather than null before loading succeeds.
            get { return nodes ?? new IHtmlNodeModel[0]; }
        }

        #endregion
    }
}

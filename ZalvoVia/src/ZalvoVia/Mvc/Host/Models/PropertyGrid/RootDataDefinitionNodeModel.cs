/*
 * Builds a root tree node whose model is a new DataDefinitionTreeModel for the given session and
 * description type.
 */
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Tree;
using TorveNor.Utilities.Data;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid
{
    public sealed class RootDataDefinitionNodeModel : HtmlNodeModelBase<DataDefinitionTreeModel>
    {
        /// <summary>
        /// The second DataDefinitionTreeModel argument is fixed to string.Empty for every root
        /// node.
        /// </summary>
        public RootDataDefinitionNodeModel(string sessionId, DataDescriptionType descriptionType)
            : base(new DataDefinitionTreeModel(sessionId, string.Empty, descriptionType))
        {
        }
    }
}

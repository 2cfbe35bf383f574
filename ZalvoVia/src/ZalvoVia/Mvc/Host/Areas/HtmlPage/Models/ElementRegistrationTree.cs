/*
 * Holds an element registration tree's root folder node model, plus an
 * OnTreeNodeSelectCallFunction string that starts empty.
 */
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public sealed class ElementRegistrationTree
    {
        public string OnTreeNodeSelectCallFunction = string.Empty;
        private ElementRegistrationFolderNodeModel rootModelNode;

        public ElementRegistrationTree()
        { }

        public ElementRegistrationFolderNodeModel RootModelNode
        {
            get { return rootModelNode; }
            set { rootModelNode = value; }
        }
    }
}

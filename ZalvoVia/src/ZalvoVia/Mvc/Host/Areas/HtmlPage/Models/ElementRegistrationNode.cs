/*
 * Defines a leaf tree node for one element registration, showing its name as the label and keeping
 * its registration id.
 */
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.Design.Properties.Attributes;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ElementRegistrationNode : HtmlNodeModelBase<DummyTreeModel>
    {
        private string elementRegistrationID;

        public string ElementRegistrationID
        {
            get { return elementRegistrationID; }
            private set { elementRegistrationID = value; }
        }

        /// <summary>
        /// Each node gets its own new DummyTreeModel as its base model and an empty image URI.
        /// </summary>
        public ElementRegistrationNode(string name, string id) : base(new DummyTreeModel())
        {
            this.Label = name;
            this.ElementRegistrationID = id;
            this.ImageURI = "";
        }

    }
}

/*
 * Home model types: how scripts are loaded, and contracts that expose a designer context node
 * model or a message list.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Portal;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.ComponentData;
using Welnotec.Components.Page;
using TorveNor.Data;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models.Folder;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public enum ScriptLoadType
    {
        All,
        Specific,
        /// <summary>
        /// The trailing comma after ForFlow is allowed in C# and adds no member.
        /// </summary>
        ForFlow,
    }

    public interface IDesignerContextEditor
    {
        /// <summary>
        /// Has a setter, so callers can hand an editor its node model.
        /// </summary>
        ContextProviderNodeModel NodeModel { get; set; }
    }

    public interface IMessageListProvider
    {
        MessageList List { get; }
    }
   
}

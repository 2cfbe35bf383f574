/*
 * Contract for UI node models with one method, SetView, which takes no arguments and returns
 * nothing, so any view state it sets lives on the implementing object.
 */
using System.Web.Mvc;
using System.Web.UI.WebControls;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;
using TorveNor.ComponentData;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Xml.Serialization;
using TorveNor.Utilities;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls.Matrix;
using Decisions.Silverlight.UI.Core;
using Welnotec.Components.Page.Charts;
using TorveNor.Design.Form;

namespace ZalvoVia.Mvc.Host.Models.Tree
{
    public interface ISilverUINodeModel
    {
        void SetView();
    }
}

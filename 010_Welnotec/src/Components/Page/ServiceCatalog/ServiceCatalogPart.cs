/*
 * Declares ServiceCatalogPart, a SilverPart subclass that adds no members of its own, so every
 * behaviour and property it has comes from SilverPart.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using Welnotec.Editors.Attributes;
using Welnotec.Elements.ServiceCatalog;
using System.Windows;
using Decisions.Silverlight.UI;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor;
using Decisions.Silverlight.UI.Service;
using TorveNor.ServiceLayer.Services.Catalog.Url;
using Welnotec.Designers.Forms.Utilities;
using System.Windows.Controls;
using Silverlight.Common.Controls.TextBoxes;
using Silverlight.Common.Controls.Gallery;
using Silverlight.Common.Controls;
using Silverlight.Common.Controls.Buttons;
using Silverlight.Common.Controls.ComboBoxes;
using TorveNor.ServiceLayer.Services.DecisionsType;
using TorveNor.Design.Form;
using TorveNor.Design.Form.Complex;
using Welnotec.Designers.Forms.Adapters._4._0;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.ServiceLayer.Services.Catalog.CatalogInfo;
using TorveNor.ServiceLayer.Utilities;

namespace Welnotec.Components.Page.ServiceCatalog
{
    public class ServiceCatalogPart : SilverPart
    {

        /// <summary>
        /// The public parameterless constructor does no work of its own beyond implicitly calling
        /// SilverPart's parameterless constructor.
        /// </summary>
        public ServiceCatalogPart()
        {
        }

    }
}

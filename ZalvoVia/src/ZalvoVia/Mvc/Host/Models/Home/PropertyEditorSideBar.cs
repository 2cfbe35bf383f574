/*
 * Side bar item that also implements IDesignerContextEditor, so a designer model fills its
 * NodeModel when the group loads.
 */
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class PropertyEditorSideBar : SideBarItem, IDesignerContextEditor
    {

        public PropertyEditorSideBar(string name) : base(name) { }

        public ContextProviderNodeModel NodeModel { get; set; }
    }
}

/*
 * Base for designer page models. Each instance gets an Id made of 32 hex digits with no hyphens.
 * The side bar group is built lazily on the first read: the subclass's LoadSideBarGroup must
 * assign it through the protected setter. After that, the first item that implements
 * IDesignerContextEditor receives the model from EditingContextLoader, and that model's
 * EditingContextID becomes ContextId.
 */
using System;
using System.Linq;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public abstract class AbstractDesignersModel
    {
        private SideBarGroup _sideBarGroup;

        public string Id { get; private set; }
        public string ContextId { get; set; }

        /// <summary>
        /// This is the resolved path to the theme file that should be loaded in the designer for this user.
        /// </summary>
        public string ThemeFilePath { get; set; }

        public abstract void LoadSideBarGroup();

        public SideBarGroup SideBarGroup
        {
            get
            {
                // If LoadSideBarGroup leaves the group null, the getter returns null, and every
                // later read calls LoadSideBarGroup again.
                if (_sideBarGroup == null)
                {
                    LoadSideBarGroup();

                    // Look for an editor for the context id
                    if (_sideBarGroup != null)
                    {
                        var editor = _sideBarGroup.SideBarItems
                            .FirstOrDefault(s => s is IDesignerContextEditor) as IDesignerContextEditor;
                        if (editor != null)
                        {
                            editor.NodeModel = EditingContextLoader();
                            if (editor.NodeModel != null)
                                ContextId = editor.NodeModel.EditingContextID;
                        }
                    }
                }
                return _sideBarGroup;
            }
            protected set
            {
                _sideBarGroup = value;
            }
        }

        public DesignerHeaderModel HeaderModel { get; set; }

        protected AbstractDesignersModel()
        {
            this.Id = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The default loader returns null, so the editor's NodeModel stays null and ContextId is
        /// left as it was.
        /// </summary>
        protected virtual ContextProviderNodeModel EditingContextLoader() { return null; }
    }
}

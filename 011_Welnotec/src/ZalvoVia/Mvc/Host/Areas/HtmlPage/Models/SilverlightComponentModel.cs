using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Model for the client to know what to draw and stuff
    /// </summary>
    public class SilverlightComponentModel
    {
        /// <summary>
        /// Can be IEnumable(SilverlightComponentModel) or an actual visual component
        /// </summary>
        public object Component
        {
            get;
            private set;
        }

        public IFormContainer ParentContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Folder from which it loaded, can be used for context/nav, etc (since we don't need the rest of the data shumshum)
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// Folder Description, can be used to show or not show a folder meta header thing (to be used before FolderId shiz)
        /// </summary>
        public FolderViewData Folder { get; set; }

        /// <summary>
        /// Relative to this folder for nav purposes (and visual stuff). Does not include any extensions! If using route handling for this page, this value comes from the route.
        /// </summary>
        public string CurrentPageName { get; set; }

        public AbstractUserContext UserContext { get; set; }

        /// <summary>
        /// for forms
        /// </summary>
        public string FormBackgroundId { get; set; }

        public bool IsForm { get; set; }

        public Dictionary<string, object> FormData { get; set; }

        /// <summary>
        /// used for forms to track data independently
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="component">Can be IEnumable(SilverlightComponentModel) for composites or an actual visual component.</param>
        /// <param name="copyFromModel">A previous model to copy properties to (i.e. is it read only, etc)</param>
        public SilverlightComponentModel(object component, SilverlightComponentModel copyFromModel = null)
        {
            // Defaults are set first so a model built without a source is not a form, has no form
            // data and has an empty FormId.
            IsForm = false;
            FormData = null;
            FormId = string.Empty;

            this.Component = component;
            this.ParentContainer = null;

            // Everything but the component is carried over from the source model.
            if (copyFromModel != null)
            {
                Folder = copyFromModel.Folder;
                FolderId = copyFromModel.FolderId;
                CurrentPageName = copyFromModel.CurrentPageName;
                UserContext = copyFromModel.UserContext;
                FormBackgroundId = copyFromModel.FormBackgroundId;
                IsForm = copyFromModel.IsForm;
                // The dictionary is shared, not copied, so changes show up in both models.
                FormData = copyFromModel.FormData;
                FormId = copyFromModel.FormId;
                // When the source model holds a container, that container becomes the parent;
                // otherwise the parent is inherited from the source, so nested models point to
                // their nearest container.
                ParentContainer = copyFromModel.Component as IFormContainer ?? copyFromModel.ParentContainer;
            }
        }
    }


    public class TypedSilverlightComponentModel<T> : SilverlightComponentModel where T : SilverFormComponentBase
    {
        public TypedSilverlightComponentModel(T component, SilverlightComponentModel copyFromModel = null) : base(component, copyFromModel)
        {

        }

        /// <summary>
        /// Null when the component is not a T; the base Component can still be any object.
        /// </summary>
        public T TypedComponent
        {
            get
            {
                return Component as T;
            }
        }
    }


    /// <summary>
    /// model to pass around to display vanilla silver page parts
    /// </summary>
    public class SilverPartWrapperModel : SilverlightComponentModel
    {
        public SilverPartWrapperModel(object component, SilverlightComponentModel copyFromModel = null) : base(component, copyFromModel)
        {
           
        }

        /// <summary>
        /// Set apart from the constructor; left null unless a caller assigns it.
        /// </summary>
        public SilverPart Part { get; set; }

    }
}

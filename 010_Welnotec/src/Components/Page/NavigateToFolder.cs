using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using CoreServicesClients.SilverlightUtilities;
using TorveNor.Design.Form;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Utilities.caching;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.DashboardLayouts;

namespace Welnotec.Components.Page
{  
    /// <summary>
    /// A configurable button that when clicked navigates to the specified folder page
    /// </summary>
    [Writable]
    public class NavigateToFolder : Welnotec.Components.Page.Components.ConfigurableButton
    {
        private string folder;

        /// <summary>
        /// The path and filename (w/o extension) of the folder resource containing the page 
        /// </summary>
        [PropertyClassification(0, "Folder", new string[] { "Folder Settings" })]
        [WritableValue]
        [RequiredProperty("Please Pick Folder")]
        [FolderPickerEditor]
        public string Folder
        {
            get
            {
                return folder;
            }
            set
            {
                // ChangeProperty handles storing the value and raising the "Folder" change.
                this.ChangeProperty<string>(ref folder, value, "Folder");
            }
        }
    }
}

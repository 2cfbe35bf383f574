/*
 * Configures a knowledge-base part with a starting folder and reports that folder as a linked
 * element. FolderID falls back to a fixed path when unset, and its editor is tied to
 * SetCurrentFolder through an attribute. GetElementUsages exposes the folder ID with the role
 * "Folder".
 */
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Project;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.ContextData;
using System.Windows;
using TorveNor;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.Templates;
using Decisions.Silverlight.UI.Core.Style.Templates;
using Decisions.Silverlight.UI.Core.FormDesignerModel.Metadata;
using Decisions.Silverlight.UI.Core.FormDesignerModel.Serialization;
using Decisions.Silverlight.UI.Core;
using TorveNor.Design;

namespace Welnotec.Components.Page.KnowledgeBase
{
    public class KnowledgeBasePart : SilverPart, TorveNor.Design.IElementLinkProvider
    {
        private string folderId;
        /// <summary>
        /// Starts true, unlike the other flag defaults in these parts.
        /// </summary>
        private bool setCurrentFolder = true;
        [WritableValue]
        [PropertyClassification(0, "Set Current Folder", new string[] { "Default Folder" })]
        public bool SetCurrentFolder
        {
            get { return setCurrentFolder; }
            set
            {
                setCurrentFolder = value;
                OnPropertyChanged("SetCurrentFolder");
            }
        }
        [WritableValue]
        [PropertyClassification(1, "Select Default Folder", new string[] { "Default Folder" })]
        [BooleanPropertyHidden("SetCurrentFolder")]
        [FolderPickerEditor]
        public string FolderID
        {
            // Never returns null: a null field, including after assigning null, yields the fixed
            // fallback path, while an empty string is returned as stored.
            get { return folderId ?? "SYSTEM/KNOWLEDGE BASE"; }
            set
            {
                folderId = value;

                OnPropertyChanged("FolderID");
            }
        }
        #region IElementLinkProvider Members

        /// <summary>
        /// Since FolderID is never null, null is returned only when an empty or whitespace ID was
        /// set. Otherwise one usage links to the folder, whatever SetCurrentFolder holds.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            if (string.IsNullOrWhiteSpace(this.FolderID))
                return null;
            return new ElementUsageData[]
            {
                new ElementUsageData()
                {
                    ToEntityId = this.FolderID,
                    Role = "Folder"
                }
            };
        }
        #endregion
    }
}

/*
 * Holds the default-folder settings of a knowledge base part and reports its folder as an element
 * usage. When no folder has been set, FolderID falls back to a fixed path. GetElementUsages
 * returns whatever FolderID yields as a single usage with the role Folder.
 */
namespace Welnotec.Components.Page.KnowledgeBase
{
    using TorveNor.Design;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Utilities.validation.Rules;
    using Decisions.Silverlight.UI.Controls;

    public class KnowledgeBasePart : SilverPart, IElementLinkProvider
    {
        /// <summary>
        /// Starts as true. Its value controls whether the FolderID editor is hidden.
        /// </summary>
        private bool setCurrentFolder = true;
        private string folderId;

        [WritableValue]
        [PropertyClassification(new[] { "Default Folder" }, "Set Current Folder", 0)]
        public bool SetCurrentFolder
        {
            get
            {
                return setCurrentFolder;
            }
            set
            {
                setCurrentFolder = value;
                OnPropertyChanged("SetCurrentFolder");
            }
        }

        [FolderPickerEditor]
        [PropertyClassification(new[] { "Default Folder" }, "Select Default Folder", 1)]
        [WritableValue]
        [BooleanPropertyHidden("SetCurrentFolder")]
        public string FolderID
        {
            get
            {
                // A null value falls back to the fixed path, so an unset part still reports a
                // non-empty ID.
                return folderId ?? "SYSTEM/KNOWLEDGE BASE";
            }
            set
            {
                folderId = value;
                OnPropertyChanged("FolderID");
            }
        }

        public ElementUsageData[] GetElementUsages()
        {
            // FolderID is blank only after it was set to an empty or whitespace string, and then
            // null is returned rather than an empty array. SetCurrentFolder is not checked here.
            if (string.IsNullOrWhiteSpace(FolderID)) return null;

            return new[]
            {
                new ElementUsageData()
                {
                    ToEntityId = FolderID,
                    Role = "Folder"
                }
            };
        }
    }
}

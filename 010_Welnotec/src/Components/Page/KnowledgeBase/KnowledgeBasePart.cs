/*
 * A SilverPart component for choosing a default folder. It has a Set Current Folder flag that
 * starts true and a folder id chosen with a folder picker, and the picker's visibility is tied to
 * that flag. Both setters raise a change notification on every assignment.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;


namespace Welnotec.Components.Page.KnowledgeBase
{
    public class KnowledgeBasePart : SilverPart
    {
        private bool setCurrentFolder = true;
        [PropertyClassification(new string[] { "Default Folder" }, "Set Current Folder", 0)]
        [WritableValue]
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
        private string folderId;
        [PropertyClassification(new string[] { "Default Folder" }, "Select Default Folder", 1)]
        [WritableValue]
        [FolderPickerEditor]
        [BooleanPropertyHidden("SetCurrentFolder")]
        public string FolderID
        {
            get
            {
                // A null backing field yields SYSTEM/KNOWLEDGE BASE, so the property starts there
                // and assigning null restores it; an empty string is returned as is.
                return folderId ?? "SYSTEM/KNOWLEDGE BASE";
            }
            set
            {
                folderId = value;
                OnPropertyChanged("FolderID");
            }
        }
    }
}

/*
 * Form component holding a designer-edited array of GotoFolder entries, each describing one folder
 * button.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    public class FoldersBar : SilverFormComponentBase
    {
        private GotoFolder[] folders;

        [PropertyClassification(30, "Folders", new[] { "Display Info" })]
        [WritableValue]
        public GotoFolder[] Folders
        {
            // Returns null until an array is assigned.
            get { return folders; }
            set
            {
                folders = value;
                OnPropertyChanged("Folders");
            }
        }
    }

}

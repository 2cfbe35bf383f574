/*
 * Holds a designer-set list of folder buttons and reports the folders they reference as element
 * usages, gathering each button's own usages.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace Welnotec.Components.Page
{
    public class FoldersBar : SilverFormComponentBase, IElementLinkProvider
    {
        private GotoFolder[] folders;
        [PropertyClassification(30, "Folders", new string[] { "Display Info" })]
        [WritableValue]
        public GotoFolder[] Folders
        {
            get { return this.folders; }
            set
            {
                this.folders = value;
                OnPropertyChanged("Folders");
            }
        }

        /// <summary>
        /// Tolerates nulls at every level: a null Folders array, null entries and null usage arrays
        /// all count as empty. For example, three buttons, one null and one with a blank folder,
        /// yield one usage.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            List<ElementUsageData> list = new List<ElementUsageData>();
            foreach (GotoFolder controlLink in Folders ?? new GotoFolder[0])
            {
                if (controlLink == null) continue;
                list.AddRange(controlLink.GetElementUsages() ?? new ElementUsageData[0]);
            }
            return list.ToArray();
        }
    }
}

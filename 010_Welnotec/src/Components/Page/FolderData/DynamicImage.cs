/*
 * Stores the settings of a page part that pairs a data name with a list of value-to-image entries;
 * the class only holds these values and raises change notifications.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Attributes.EditorAttributes;
using TorveNor.Design.UITypeEditors;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Drawing;
using System.Web;

namespace Welnotec.Components.Page.FolderData
{
    public class DynamicImage : Decisions.Silverlight.UI.Controls.SilverPart
    {
        /// <summary>
        /// Starts as an empty string, but the setter stores null as given.
        /// </summary>
        private string dataName = string.Empty;
        private ImageValuePair[] imageValuePairs;

        [PropertyClassification(0, "Data Name", "Data Settings")]
        [WritableValue]
        public string DataName
        {
            get { return this.dataName; }
            set
            {
                this.dataName = value;
                this.OnPropertyChanged(nameof(DataName));
            }
        }

        [WritableValue]
        public ImageValuePair[] ImageValuePairs
        {
            get
            {
                // Null until assigned; the setter takes the array as given, so callers should
                // expect null or an empty array.
                return this.imageValuePairs;
            }
            set
            {
                this.imageValuePairs = value;
                this.OnPropertyChanged(nameof(ImageValuePairs));
            }
        }
    }
}

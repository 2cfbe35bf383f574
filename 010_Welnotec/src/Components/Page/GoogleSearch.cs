/*
 * A SilverPart component with a single writable Search Internet flag in the Label category, kept
 * in a private field. Each assignment updates the field and raises a SearchInternet change
 * notification, with no check for an unchanged value.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page
{
    public class GoogleSearch : SilverPart
    {
        private bool searchInternet;

        [PropertyClassification(0, "Search Internet", new string[] { "Label" })]
        [WritableValue]
        public bool SearchInternet
        {
            get
            {
                return this.searchInternet;
            }

            set
            {
                this.searchInternet = value;
                this.OnPropertyChanged("SearchInternet");
            }
        }
    }
}

/*
 * A SilverPart component that exposes one writable boolean, labelled Search Internet under the
 * Label category. Its setter stores the value in the backing field. It then raises a change named
 * SearchInternet on every assignment, even when the value is unchanged.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page
{
    public class GoogleMapSearch : SilverPart
    {
        public bool searchInternet;
        [WritableValue]
        [PropertyClassification(0, "Search Internet", new string[] { "Label" })]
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

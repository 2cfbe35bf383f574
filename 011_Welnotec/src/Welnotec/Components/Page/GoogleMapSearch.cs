/*
 * A page part with one setting, SearchInternet, whose setter raises PropertyChanged on every
 * assignment, even when the value is unchanged.
 */
using Welnotec.Components.Components.Search;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    public class GoogleMapSearch : Decisions.Silverlight.UI.Controls.SilverPart
    {
        /// <summary>
        /// This field is public, so writing it directly skips the change notification.
        /// </summary>
        public bool searchInternet;

        [WritableValue]
        [PropertyClassification(0, "Search Internet", new string[] { "Label" })]
        public bool SearchInternet
        {
            get { return searchInternet; }
            set
            {
                searchInternet = value;
                OnPropertyChanged("SearchInternet");
            }
        }
    }
}

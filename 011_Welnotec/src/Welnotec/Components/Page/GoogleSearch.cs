/*
 * A page part with one setting, SearchInternet, whose setter raises PropertyChanged on every
 * assignment.
 */
using Welnotec.Components.Components.Search;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    public class GoogleSearch : Decisions.Silverlight.UI.Controls.SilverPart
    {
        private bool searchInternet;

        [WritableValue]
        [PropertyClassification(0, "Search Internet", new string[] { "Label" })]
        public bool SearchInternet
        {
            get { return searchInternet; }
            set
            {
                // There is no equality check, so setting the same value again still notifies
                // listeners.
                searchInternet = value;
                OnPropertyChanged("SearchInternet");
            }
        }
    }
}

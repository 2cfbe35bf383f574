/*
 * Service catalog page part with one persisted setting, whether icons are always shown, which
 * starts true.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page.ServiceCatalog
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class MultipleCategoryServiceCatalog : Decisions.Silverlight.UI.Controls.SilverPart
    {
        private bool alwaysShowIcon = true;
        [PropertyClassification(0, "Always Show Icons", new string[] { "Settings" })]
        [WritableValue]
        public bool AlwaysShowIcons
        {
            get
            {
                return alwaysShowIcon;
            }
            set
            {
                // Assigns the field without calling OnPropertyChanged, so no change notification
                // is raised.
                alwaysShowIcon = value;
            }
        }
    }
}

/*
 * Holds a designer-set list of notification types to exclude, offered from the
 * "AllNotificationTypes" string list. The getter never returns null, which lets callers loop over
 * it without a check.
 */
using Decisions.Silverlight.UI.Utilities;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.Notifications
{
    public class NotificationsPart : Decisions.Silverlight.UI.Controls.SilverPart
    {
        private string[] excludeTypes;

        [WritableValue]
        [PropertyClassification(new[] { "Notifications Settings" }, "Exclude Notification Types", 0)]
        [StringList("AllNotificationTypes")]
        public string[] ExcludeNotificationTypes
        {
            get
            {
                // Returns a new empty array for a null field without storing it, so the field
                // stays null and each read in that state gets a separate array.
                if (excludeTypes == null) return new string[0];
                return excludeTypes;
            }
            set
            {
                excludeTypes = value;
                this.OnPropertyChanged("ExcludeNotificationTypes");
            }
        }
    }
}

/*
 * Page part whose single setting lists the notification types to leave out, with choices supplied
 * through the AllNotificationTypes string list.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.Notifications
{
    public class NotificationsPart : SilverPart
    {
        private string[] excludeTypes;
        /// <summary>
        /// Notification types that are not shown
        /// </summary>
        [StringList("AllNotificationTypes")]
        [WritableValue]
        [PropertyClassification(categories: new string[] { "Notifications Settings" }, name: "Exclude Notification Types", pos: 0)]
        public string[] ExcludeNotificationTypes
        {
            get
            {
                // A null field reads back as a new empty array on each get, so callers never see
                // null. The setter itself stores null unchanged.
                if (excludeTypes == null)
                    return new string[] { };

                return excludeTypes;
            }
            set
            {
                excludeTypes = value;
                OnPropertyChanged("ExcludeNotificationTypes");
            }
        }
    }
}

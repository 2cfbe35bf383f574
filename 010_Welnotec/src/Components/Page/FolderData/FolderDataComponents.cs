using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page.FolderData
{
    /// <summary>
    /// Defines a new Silverlight part for a Silverlight page to Inherits or used as is
    /// </summary>
    public class FolderDataSilverPart : SilverPart
    {
        /// <summary>
        /// The data name
        /// </summary>
        public string dataName;

        /// <summary>
        /// Gets or sets the name of the data.
        /// </summary>
        /// <value>The name of the data.</value>
        [WritableValue]
        [PropertyClassification(0, "Data Name", new[] { "Data Settings" })]
        public string DataName
        {
            // dataName is public, so code can set it directly and skip the change notification
            // that this setter raises.
            get
            {
                return dataName;
            }
            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
            }
        }


        /// <summary>
        /// The can be deleted
        /// </summary>
        public bool canBeDeleted;

        /// <summary>
        /// Gets or sets a value indicating whether this instance can be deleted.
        /// </summary>
        /// <value><c>true</c> if this instance can be deleted; otherwise, <c>false</c>.</value>
        [PropertyClassification(1, "Can Be Deleted", new[] { "Data Settings" })]
        [WritableValue]
        public bool CanBeDeleted
        {
            get
            {
                return canBeDeleted;
            }
            set
            {
                canBeDeleted = value;
                OnPropertyChanged("CanBeDeleted");
            }
        }

        /// <summary>
        /// A direct write to this public field also bypasses the notification below.
        /// </summary>
        public bool isReadOnly;
        [WritableValue]
        [PropertyClassification(2, "Read Only", new[] { "Data Settings" })]
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }
    }

    /// <summary>
    /// Adds no settings of its own; the type alone picks a date-time editor with the base data
    /// settings.
    /// </summary>
    public class FolderDataDateTimePart : FolderDataSilverPart
    {

    }
}

/*
 * Base settings shared by folder-data parts: the data item name, whether it can be deleted and
 * whether it is read-only. Every setter raises a change notification, even for an unchanged value.
 * FolderDataDateTimePart adds nothing and inherits exactly these settings.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataSilverPart : SilverPart
    {
        /// <summary>
        /// These backing fields are public, so writing them directly bypasses the OnPropertyChanged
        /// call that the properties make.
        /// </summary>
        public string dataName;
        public bool canBeDeleted;
        public bool isReadOnly;


        [WritableValue]
        [PropertyClassification(0, "Data Name", new string[] { "Data Settings" })]
        public string DataName
        {
            get { return dataName; }
            set { dataName = value; OnPropertyChanged("DataName"); }
        }

        [PropertyClassification(1, "Can Be Deleted", new string[] { "Data Settings" })]
        [WritableValue]
        public bool CanBeDeleted
        {
            get { return canBeDeleted; }
            set { canBeDeleted = value; OnPropertyChanged("CanBeDeleted"); }
        }

        [WritableValue]
        [PropertyClassification(2, "Read Only", new string[] { "Data Settings" })]
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }
    }


    public class FolderDataDateTimePart : FolderDataSilverPart
    {

    }
}

/*
 * Holds the design-time settings of a search part: a component name, a flag for searching all
 * types, a chosen list of types and a flag for showing descriptions. Each setting is a writable
 * property over its own backing field. Three of the four setters raise OnPropertyChanged with the
 * property's name.
 */
namespace Welnotec.Components.Page
{
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Utilities.validation.Rules;
    using Decisions.Silverlight.UI.Controls;

    public class IncrementalSearchPart : SilverPart
    {
        /// <summary>
        /// Backing store for Type. The setter replaces the whole array reference, so changing
        /// individual elements raises no notification.
        /// </summary>
        private string[] type;
        private bool showDescription;
        /// <summary>
        /// The ComponentName setter writes this public field, so assigning the field directly skips
        /// the change notification.
        /// </summary>
        public string componentName;
        public bool searchAllTypes;

        /// <summary>
        /// Choices come from the AllTypes string list, and this property's visibility depends on
        /// the SearchAllTypes value.
        /// </summary>
        [WritableValue]
        [StringList("AllTypes")]
        [PropertyClassification(3, "Select Type", new[] { "Search Configuration" })]
        [PropertyHiddenByValue("SearchAllTypes", true, true)]
        public string[] Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        [WritableValue]
        [PropertyClassification(0, "Search Description in result", new[] { "Search Configuration" })]
        public bool ShowDescription
        {
            get { return showDescription; }
            set { showDescription = value; }
        }

        [EmptyStringRule]
        [WritableValue]
        [PropertyClassification(0, "Name", new[] { "Common" })]
        public string ComponentName
        {
            get
            {
                return componentName;
            }
            set
            {
                componentName = value;
                OnPropertyChanged("ComponentName");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Search in All Types", new[] { "Search Configuration" })]
        public bool SearchAllTypes
        {
            get
            {
                return searchAllTypes;
            }
            set
            {
                searchAllTypes = value;
                OnPropertyChanged("SearchAllTypes");
            }
        }
    }
}

/*
 * A SilverPart component that holds search settings. These are a list of selected type names drawn
 * from the AllTypes string list, a flag to search all types, a flag for showing the description in
 * results, and a component name checked by EmptyStringRule. The Type property's visibility is
 * declared against the SearchAllTypes value through PropertyHiddenByValue. Every explicit setter
 * raises PropertyChanged on each assignment.
 */
using System;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page
{
    public class IncrementalSearchPart : SilverPart 
    {
       private string[] type;
        [StringList("AllTypes")]
        [PropertyClassification(3, "Select Type", new string[]{"Search Configuration"})]
        [WritableValue]
        [PropertyHiddenByValue("SearchAllTypes",true,true)]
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

        public bool searchAllTypes;
        /// <summary>
        /// This is an auto-implemented property, so unlike the others here, assigning it raises no
        /// PropertyChanged event.
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Search Description in result", new string[] {"Search Configuration"})]
        public bool ShowDescription { get; set; }

        

        public string componentName;
        [PropertyClassification(0, "Name", new[] { "Common" })]
        [WritableValue]
        [TorveNor.Utilities.validation.Rules.EmptyStringRule]
       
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

        /// <summary>
        /// Its change notification carries the name SearchAllTypes, the same name that Type's
        /// hiding attribute refers to.
        /// </summary>
        [PropertyClassification(1, "Search in All Types", new string[] { "Search Configuration" })]
        [WritableValue]
        public bool SearchAllTypes { get
            {
                return searchAllTypes;
            }
            set
            {
                this.searchAllTypes = value;
                OnPropertyChanged("SearchAllTypes");
            }
        }
    }
}

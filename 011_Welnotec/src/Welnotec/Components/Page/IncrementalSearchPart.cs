/*
 * Defines the designer-editable settings of a search part: a required component name, a flag for
 * searching all types, a chosen type list and a flag for including descriptions in results. The
 * settings are plain stored values with no logic linking them beyond attributes.
 */
using System;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Providers;
using TorveNor.Design.Flow.Mapping;
using System.ComponentModel;
using TorveNor.Design.Project;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.ContextData;
using System.Windows;
using TorveNor;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.Templates;
using Decisions.Silverlight.UI.Core.Style.Templates;
using Decisions.Silverlight.UI.Core.FormDesignerModel.Metadata;
using Decisions.Silverlight.UI.Core.FormDesignerModel.Serialization;
using Decisions.Silverlight.UI.Core;
using TorveNor.Utilities.validation.Rules;
namespace Welnotec.Components.Page
{
	public class IncrementalSearchPart : SilverPart
	{
        /// <summary>
        /// componentName and searchAllTypes are public fields, so writing them directly skips the
        /// change notices raised by ComponentName and SearchAllTypes.
        /// </summary>
        private string[] type;
        public string componentName;
        
        public bool searchAllTypes;
        private bool showDescription;

        /// <summary>
        /// Its PropertyHiddenByValue attribute ties this list to SearchAllTypes. The setter stores
        /// the array as given, null included, and always raises a change notice.
        /// </summary>
        [WritableValue]
        [StringList("AllTypes")]
        [PropertyHiddenByValue("SearchAllTypes",true)]
        [PropertyClassification(3, "Select Type", new string[] { "Search Configuration" })]
		public string[] Type { get { return type; } set { type = value; OnPropertyChanged("Type"); } }
        /// <summary>
        /// Unlike the other setters here, this one raises no property-change notice.
        /// </summary>
        [PropertyClassification(0, "Search Description in result", new string[] { "Search Configuration" })]
        [WritableValue]
        public bool ShowDescription { get { return showDescription; } set { showDescription = value; } }
        [WritableValue]
        [PropertyClassification(0, "Name", new string[] { "Common" })]
        [EmptyStringRule]
        public string ComponentName { get { return componentName; } set { componentName = value; OnPropertyChanged("ComponentName"); } }

        [WritableValue]
        [PropertyClassification(1, "Search in All Types", new string[] { "Search Configuration" })]
        public bool SearchAllTypes
        {
            get { return searchAllTypes; }
            set
            {
                searchAllTypes = value;
                OnPropertyChanged("SearchAllTypes");
            }
        }
	}
}

/*
 * A page part configured with an entities report and the field names for an id, a short type name,
 * an entity name and a hidden flag. Every setter returns early on an unchanged value and otherwise
 * raises change notification under the property's own name. The only element usage it reports is
 * the chosen report.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Properties;
 
using TorveNor.Utilities;
using System;
using System.Windows;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Design.Properties.Attributes;
using TorveNor;
using TorveNor.Design;

namespace Welnotec.Components.Page.Resources
{
    public class ResourcesViewer : SilverPart, IElementLinkProvider
    {
        /// <summary>
        /// The report id starts as empty rather than null, and GetElementUsages treats both the
        /// same way.
        /// </summary>
        private string entitiesReportId = string.Empty;
        /// <summary>
        /// These defaults stay in place until a setter assigns a different name.
        /// </summary>
        private string idFieldName = "id";
        private string shortTypeNameFieldName = "entity_type_short_name";
        private string entityFieldName = "entity_name";

        [PropertyClassification(0, "Entities report", new string[] { "Reports" })]
        [ReportPickerEditor]
        [WritableValue]
        public string EntitiesReportId
        {
            get { return entitiesReportId; }
            set
            {
                // String equality compares values, so reassigning an equal id raises no
                // notification.
                if (this.entitiesReportId == value)
                    return;
                this.entitiesReportId = value;
                this.OnPropertyChanged("EntitiesReportId");
            }
        }

        /// <summary>
        /// The classification puts this and ShortTypeNameFieldName under "Fields - Actions", while
        /// the entity and hidden field names sit under "Fields - Display".
        /// </summary>
        [PropertyClassification(10, "ID field name", new string[] { "Reports", "Fields - Actions" })]
        [WritableValue]
        public string IdFieldName
        {
            get { return idFieldName; }
            set
            {
                if (this.idFieldName == value)
                    return;
                this.idFieldName = value;
                this.OnPropertyChanged("IdFieldName");
            }
        }
        
        [WritableValue]
        [PropertyClassification(11, "Short type name field name", new string[] { "Reports", "Fields - Actions" })]
        public string ShortTypeNameFieldName
        {
            get { return shortTypeNameFieldName; }
            set
            {
                if (this.shortTypeNameFieldName == value)
                    return;
                this.shortTypeNameFieldName = value;
                this.OnPropertyChanged("ShortTypeNameFieldName");
            }
        }

        [WritableValue]
        [PropertyClassification(12, "Entity field name", new string[] { "Reports", "Fields - Display" })]
        public string EntityFieldName
        {
            get { return entityFieldName; }
            set
            {
                if (this.entityFieldName == value)
                    return;
                this.entityFieldName = value;
                this.OnPropertyChanged("EntityFieldName");
            }
        }

        /// <summary>
        /// The flag starts as false.
        /// </summary>
        private bool showHiddenLink;
        [PropertyClassification(13, "Show Hidden Link", new string[] { "Reports", "Fields - Display" })]
        [WritableValue]
        public bool ShowHiddenLink
        {
            get { return showHiddenLink; }
            set
            {
                if (this.showHiddenLink == value)
                    return;
                this.showHiddenLink = value;
                this.OnPropertyChanged("ShowHiddenLink");
            }
        }

        private string hiddenFieldName = "hidden";
        /// <summary>
        /// The visibility attribute names ShowHiddenLink as a string, so renaming that property
        /// means updating the string here.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("ShowHiddenLink", true, false)]
        [PropertyClassification(14, "Hidden field name", new string[] { "Reports", "Fields - Display" })]
        public string HiddenFieldName
        {
            get { return hiddenFieldName; }
            set
            {
                if (this.hiddenFieldName == value)
                    return;
                this.hiddenFieldName = value;
                this.OnPropertyChanged("HiddenFieldName");
            }
        }

        public ElementUsageData[] GetElementUsages()
        {
            // A whitespace-only or empty id gives null. Otherwise the result is a single usage
            // with role "Entities Report". This method is not an override, so no base usages are
            // merged in.
            return String.IsNullOrWhiteSpace(this.EntitiesReportId) ? null : new ElementUsageData[]
	        {
	            new ElementUsageData()
	            {
	                ToEntityId = this.EntitiesReportId,
	                Role = "Entities Report"
	            }
	        };
        }
    }
}

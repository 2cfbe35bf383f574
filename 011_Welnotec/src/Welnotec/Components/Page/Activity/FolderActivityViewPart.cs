/*
 * Holds the designer settings for a folder activity view: two report ids and five column names.
 * Each setting has a fixed default and raises a change notification only when its value actually
 * changes. GetElementUsages turns the two report ids into element links, so the platform can tell
 * which reports this component refers to. The column-name settings are plain strings and produce
 * no links.
 */
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;
using  TorveNor.Design.Properties.Attributes;
using TorveNor.Design;
using System.Linq;

namespace Welnotec.Components.Page.Activity
{
    public class FolderActivityViewPart : SilverFormComponentBase, IElementLinkProvider
    {
        /// <summary>
        /// Default report ids used until a designer picks other reports with the report picker;
        /// GetElementUsages drops an id that is null, empty or whitespace.
        /// </summary>
        private string commentsReportId = "e51ebabc-b610-4e05-b8d7-3971b27a8917";
        private string allEntitiesReportId = "1e67c51b-31c5-4538-b083-90446aec4ae2";
        /// <summary>
        /// Default column names kept as plain text; nothing here checks them against the columns
        /// the chosen reports return.
        /// </summary>
        private string idFieldName = "id";
        private string shortTypeNameFieldName = "entity_type_short_name";
        private string dateFieldName = "modified_date";
        private string authorFieldName = "created_by";
        private string detailsFieldName = "entity_description";

        [WritableValue]
        [PropertyClassification(0, "Comments report", new string[] { "Reports" })]
        [ReportPickerEditor]
        public string CommentsReportId
        {
            get
            {
                return commentsReportId;
            }

            set
            {
                // Returning early on an equal value means re-assigning the same id raises no
                // OnPropertyChanged. nameof keeps the raised name in step if the property is
                // renamed, and the other setters in this class follow the same pattern.
                if (commentsReportId == value) return;
                commentsReportId = value;
                OnPropertyChanged(nameof(CommentsReportId));
            }
        }

        [PropertyClassification(1, "All entities report", new string[] { "Reports" })]
        [WritableValue]
        [ReportPickerEditor]
        public string AllEntitiesReportId
        {
            get
            {
                return allEntitiesReportId;
            }

            set
            {
                if (allEntitiesReportId == value) return;
                allEntitiesReportId = value;
                OnPropertyChanged(nameof(AllEntitiesReportId));
            }
        }

        /// <summary>
        /// The three display column settings use orders 10 to 12 in the 'Fields - Display'
        /// category. IdFieldName and ShortTypeNameFieldName reuse the numbers 10 and 11 under a
        /// separate 'Fields - Actions' category.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Date field name", new string[] { "Reports", "Fields - Display"})]
        public string DateFieldName
        {
            get
            {
                return dateFieldName;
            }

            set
            {
                if (dateFieldName == value) return;
                dateFieldName = value;
                OnPropertyChanged(nameof(DateFieldName));
            }
        }

        [PropertyClassification(11, "Author field name", new string[] { "Reports", "Fields - Display"})]
        [WritableValue]
        public string AuthorFieldName
        {
            get
            {
                return authorFieldName;
            }

            set
            {
                if (authorFieldName == value) return;
                authorFieldName = value;
                OnPropertyChanged(nameof(AuthorFieldName));
            }
        }

        [PropertyClassification(12, "Details field name", new string[] { "Reports", "Fields - Display"})]
        [WritableValue]
        public string DetailsFieldName
        {
            get
            {
                return detailsFieldName;
            }

            set
            {
                if (detailsFieldName == value) return;
                detailsFieldName = value;
                OnPropertyChanged(nameof(DetailsFieldName));
            }
        }

        [PropertyClassification(10, "ID field name", new string[] { "Reports", "Fields - Actions" })]
        [WritableValue]
        public string IdFieldName
        {
            get
            {
                return idFieldName;
            }

            set
            {
                if (idFieldName == value) return;
                idFieldName = value;
                OnPropertyChanged(nameof(IdFieldName));
            }
        }

        [PropertyClassification(11, "Short type name field name", new string[] { "Reports", "Fields - Actions" })]
        [WritableValue]
        public string ShortTypeNameFieldName
        {
            get
            {
                return shortTypeNameFieldName;
            }

            set
            {
                if (shortTypeNameFieldName == value) return;
                shortTypeNameFieldName = value;
                OnPropertyChanged(nameof(ShortTypeNameFieldName));
            }
        }

        /// <summary>
        /// Builds one ElementUsageData for each report id that is not null, empty or whitespace,
        /// and tags each with a fixed role text. For example, a blank CommentsReportId and a set
        /// AllEntitiesReportId give a one-item array with role 'All Entities Report'. Two blank ids
        /// give an empty array, never null.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            List<ElementUsageData> useages = new List<ElementUsageData>();
            if (!string.IsNullOrWhiteSpace(this.CommentsReportId))
                useages.Add(new ElementUsageData() { ToEntityId = CommentsReportId, Role = "Comments Report" });
            if (!string.IsNullOrWhiteSpace(this.AllEntitiesReportId))
                useages.Add(new ElementUsageData() { ToEntityId = AllEntitiesReportId, Role = "All Entities Report" });
            return useages.ToArray();
        }
    }
}

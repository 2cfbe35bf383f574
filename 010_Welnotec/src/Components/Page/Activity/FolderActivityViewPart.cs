using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Welnotec.Components.Page.ReportViewer;

namespace Welnotec.Components.Page.Activity
{
    /// <summary>
    /// A form component that shows folder activity from two reports, mapping report columns through
    /// the field-name settings below.
    /// </summary>
    public class FolderActivityViewPart : SilverFormComponentBase
    {
        /// <summary>
        /// Preset to a fixed report id, so a new part points to that report until another is
        /// picked.
        /// </summary>
        private string commentsReportId = "e51ebabc-b610-4e05-b8d7-3971b27a8917";
        /// <summary>
        /// Gets or sets the comments report id.
        /// </summary>
        /// <value>The comments report id.</value>
        [PropertyEditor("Welnotec.Components.Page.ReportViewer.ReportPicker, welnotec.components.page, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(0, "Comments report", new[] { "Reports" })]
        public string CommentsReportId
        {
            get { return commentsReportId; }
            set
            {
                // Assigning the same id returns early without a notification.
                if (commentsReportId == value)
                    return;
                commentsReportId = value;
                OnPropertyChanged("CommentsReportId");
            }
        }

        /// <summary>
        /// Also preset to a fixed report id.
        /// </summary>
        private string allEntitiesReportId = "1e67c51b-31c5-4538-b083-90446aec4ae2";
        /// <summary>
        /// Gets or sets the all entities report id.
        /// </summary>
        /// <value>The all entities report id.</value>
        [WritableValue]
        [PropertyClassification(1, "All entities report", new[] { "Reports" })]
        [PropertyEditor("Welnotec.Components.Page.ReportViewer.ReportPicker, welnotec.components.page, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string AllEntitiesReportId
        {
            get { return allEntitiesReportId; }
            set
            {
                if (allEntitiesReportId == value)
                    return;
                allEntitiesReportId = value;
                OnPropertyChanged("AllEntitiesReportId");
            }
        }



        /// <summary>
        /// The field names below must match column names in the chosen reports; a misspelt name is
        /// stored as is, with nothing here to flag it.
        /// </summary>
        private string idFieldName = "id";
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [WritableValue]
        [PropertyClassification(10, "ID field name", new[] { "Reports", "Fields - Actions" })]
        public string IdFieldName
        {
            get { return idFieldName; }
            set
            {
                if (idFieldName == value)
                    return;
                 idFieldName= value;
                OnPropertyChanged("IdFieldName");
            }
        }

        /// <summary>
        /// Used in the Fields - Actions group with the id field.
        /// </summary>
        private string shortTypeNameFieldName = "entity_type_short_name";
        /// <summary>
        /// Gets or sets the name of the short type.
        /// </summary>
        /// <value>The name of the short type.</value>
        [WritableValue]
        [PropertyClassification(11, "Short type name field name", new[] { "Reports", "Fields - Actions" })]
        public string ShortTypeNameFieldName
        {
            get { return shortTypeNameFieldName; }
            set
            {
                if (shortTypeNameFieldName == value)
                    return;
                shortTypeNameFieldName = value;
                OnPropertyChanged("ShortTypeNameFieldName");
            }
        }





        /// <summary>
        /// Display fields start at order 10 in their own group, so they do not clash with the
        /// action fields that share the same numbers.
        /// </summary>
        private string dateFieldName = "modified_date";
        /// <summary>
        /// Gets or sets the date field name.
        /// </summary>
        /// <value>The date field name.</value>
        [PropertyClassification(10, "Date field name", new[] { "Reports", "Fields - Display" })]
        [WritableValue]
        public string DateFieldName
        {
            get { return dateFieldName; }
            set
            {
                if (dateFieldName == value)
                    return;
                dateFieldName = value;
                OnPropertyChanged("DateFieldName");
            }
        }

        /// <summary>
        /// Defaults to the creator column.
        /// </summary>
        private string authorFieldName = "created_by";
        /// <summary>
        /// Gets or sets the name of the author field.
        /// </summary>
        /// <value>The name of the author field.</value>
        [PropertyClassification(11, "Author field name", new[] { "Reports", "Fields - Display" })]
        [WritableValue]
        public string AuthorFieldName
        {
            get { return authorFieldName; }
            set
            {
                if (authorFieldName == value)
                    return;
                authorFieldName = value;
                OnPropertyChanged("AuthorFieldName");
            }
        }


        /// <summary>
        /// Defaults to the entity description column.
        /// </summary>
        private string detailsFieldName = "entity_description";
        /// <summary>
        /// Gets or sets the name of the details field.
        /// </summary>
        /// <value>The name of the details field.</value>
        [PropertyClassification(12, "Details field name", new[] { "Reports", "Fields - Display" })]
        [WritableValue]
        public string DetailsFieldName
        {
            get { return detailsFieldName; }
            set
            {
                if (detailsFieldName == value)
                    return;
                detailsFieldName = value;
                OnPropertyChanged("DetailsFieldName");
            }
        }
    }
}

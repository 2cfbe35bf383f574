/*
 * Describes one grid column for a property designer: its header title, bound field, visibility,
 * grouping, sorting, width and date format, with designer attributes placing each value in a
 * category. When InFieldEditMode is on, picking EditedField from the Fields list copies the name
 * into FieldName and Title. It also looks up the matching type in the parallel FieldTypes array,
 * and that type in turn decides IsDateTime. Changes that other values depend on are announced
 * through INotifyPropertyChanged.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report;
using TorveNor.Utilities.Data;
using System;
using System.ComponentModel;
using System.Linq;

namespace Welnotec.Components
{
    /* SilverGridColumn presents common data for both Grid and DataGrid controls (unified data with Grid data) */

    #region Grid Mode Classes, Enums

    /// <summary>
    /// Represents Column in Grid Component
    /// </summary>
    [Writable]
    [CategoryClassification(0, "Field Information")]
    [CategoryClassification(1, "Column Information")]
    [CategoryClassification(2, "Formatting")]
    [ValidationRules]
    public class GridColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// dateTimeFormat backs a property whose setter raises no notification, unlike title and
        /// canSort.
        /// </summary>
        string title;
        bool canSort;
        string editedField;
        DateTimeFormat dateTimeFormat;
        public GridColumn() { }

        /// <summary>
        /// The header text that appears at the top of this column.
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Title", "Column Information")]
        [RequiredProperty("Column Title is required")]
        public string Title
        {
            get { return title; }
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged,
                // unlike CanSort.
                title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The name of the Field that this column is bound to.        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public string FieldName
        { get; set; }

        /// <summary>
        /// Set to true if column should be visible in grid
        /// </summary>
        [PropertyClassification(2, "Is Visible", "Column Information")]
        [WritableValue]
        public bool IsVisible
        { get; set; }

        [WritableValue]
        [PropertyClassification(3, "Can Group", "Column Information")]
        public bool CanGroup
        { get; set; }

        [PropertyClassification(4, "Can Sort", "Column Information")]
        [WritableValue]
        public bool CanSort
        {
            get { return canSort; }
            set
            {
                // The equality check means assigning the current value again raises no
                // PropertyChanged.
                if (canSort != value)
                {
                    canSort = value;
                    OnPropertyChanged("CanSort");
                }
            }
        }

        /// <summary>
        /// The visibility attribute refers to CanSort by name, so the notification raised by
        /// CanSort's setter is what a listener can react to.
        /// </summary>
        [PropertyHiddenByValue("CanSort", false)]
        [WritableValue]
        [PropertyClassification(5, "Sort Order", "Column Information")]
        public SortOrder OrderBy
        { get; set; }

        [PropertyClassification(6, "Width", "Column Information")]
        [WritableValue]
        public int Width
        { get; set; }

        [PropertyHidden]
        [WritableValue]
        public string FullTypeName
        { get; set; }

        [PropertyHidden]
        public bool InFieldEditMode
        { get; set; }

        [PropertyHidden]
        public string[] FieldTypes
        { get; set; }

        [PropertyHidden]
        public string[] Fields
        { get; set; }

        [PropertyHiddenByValue("InFieldEditMode", false)]
        [PropertyClassification(0, "Field Name", "Field Information")]
        [SelectStringEditor("Fields")]
        [RequiredProperty("Select field from list")]
        public string EditedField
        {
            get
            {
                // Outside field-edit mode the stored editedField is ignored and the bound
                // FieldName is reported instead.
                if (InFieldEditMode)            
                    return editedField;
                else
                    return FieldName;
            }
            set
            {
                // Picking a field also overwrites Title, so a custom header is replaced by the
                // field name.
                editedField = value;
                FieldName = editedField;
                Title = editedField;

                // Fields must be non-null here, since Array.IndexOf throws on a null array.
                // FieldTypes is read at the same index, so it must line up with Fields and be at
                // least as long. A name not found in Fields (index -1) leaves FullTypeName
                // unchanged.
                int index = Array.IndexOf(Fields, editedField);
                if (index >= 0)
                    FullTypeName = FieldTypes[index];

                OnPropertyChanged("EditedField");
                // IsDateTime is computed from FullTypeName, which may just have changed, so its
                // listeners are told too.
                OnPropertyChanged("IsDateTime");
            }
        }

        public override string ToString()
        {
            // Returns null until a Title has been set.
            return Title;
        }

        [PropertyHidden]
        public bool IsDateTime
        {
            get
            {
                // This is a substring test, so any type name containing "System.DateTime" counts,
                // including the full name of a nullable DateTime; a null name gives false.
                if (FullTypeName != null && FullTypeName.Contains("System.DateTime"))
                    return true;
                else
                    return false;
            }
        }

        [PropertyClassification(0, "Format", "Formatting")]
        [PropertyHiddenByValue("IsDateTime", false)]
        [WritableValue]
        public DateTimeFormat DateTimeFormat 
        {
            get 
            { 
                return dateTimeFormat; 
            }
            set 
            { 
                dateTimeFormat = value;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
    #endregion
}

/*
 * Holds the settings of one grid column as edited in a property designer, with attributes that
 * group its properties under the "Field Information", "Column Information" and "Formatting"
 * categories and hide some rows depending on other property values. Fields and FieldTypes are
 * parallel arrays, so the type at index i belongs to the field at index i. Setting EditedField
 * copies the chosen name into FieldName and Title, looks up its type by position, and raises
 * change notifications. IsDateTime and IsNumeric resolve FullTypeName again on every read, and
 * they decide whether the date-time or the numeric format row is shown.
 */
using System;
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.ComponentModel;
using TorveNor.Design.Report;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;

namespace Welnotec.Components
{
    [CategoryClassification(1, "Column Information")]
    [CategoryClassification(2, "Formatting")]
    [CategoryClassification(0, "Field Information")]
    [ValidationRules]
    [Writable]
    public class GridColumn : INotifyPropertyChanged
    {
        public GridColumn() { }


        /// <summary>
        /// Backing field for Title. Its setter raises the Title notification on every assignment,
        /// even when the value is unchanged, unlike CanSort.
        /// </summary>
        string title;

        [RequiredProperty("Column Title is required")]
        [PropertyClassification(0, "Title", new string[] { "Column Information" })]
        [WritableValue]
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// FieldName is written by the EditedField setter, and the EditedField getter returns it
        /// whenever InFieldEditMode is false.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public string FieldName { get; set; }


        [PropertyClassification(2, "Is Visible", new string[] { "Column Information" })]
        [WritableValue]
        public bool IsVisible { get; set; }

        [WritableValue]
        [PropertyClassification(3, "Can Group", new string[] { "Column Information" })]
        public bool CanGroup { get; set; }

        bool canSort;
        [WritableValue]
        [PropertyClassification(4, "Can Sort", new string[] { "Column Information" })]
        public bool CanSort
        {
            get { return canSort; }
            set
            {
                // The equality check means assigning the current value raises no event. The
                // OrderBy row depends on this flag, because it is hidden while CanSort is false.
                if (canSort != value)
                {
                    canSort = value;
                    OnPropertyChanged("CanSort");
                }
            }
        }

        [WritableValue]
        [PropertyClassification(5, "Sort Order", new string[] { "Column Information" })]
        [PropertyHiddenByValue("CanSort", false)]
        public SortOrder OrderBy { get; set; }

        [WritableValue]
        [PropertyClassification(6, "Width", new string[] { "Column Information" })]
        public int Width { get; set; }

        /// <summary>
        /// FullTypeName is the type name passed to Type.GetType by IsDateTime and IsNumeric. It is
        /// filled from FieldTypes when a field is chosen.
        /// </summary>
        [WritableValue]
        [PropertyHidden]
        public string FullTypeName { get; set; }

        [PropertyHidden]
        public bool InFieldEditMode { get; set; }

        /// <summary>
        /// FieldTypes must line up index for index with Fields, because EditedField uses a position
        /// found in Fields to read this array.
        /// </summary>
        [PropertyHidden]
        public string[] FieldTypes { get; set; }

        string editedField;


        private DateTimeFormat dateTimeFormat;
        private NumberFormat numericFormat;
        [PropertyHiddenByValue("InFieldEditMode", false)]
        [SelectStringEditor("Fields", TorveNor.Design.Properties.SelectStringEditorType.Dropdown)]
        [RequiredProperty("Select field from list")]
        [PropertyClassification(0, "Field Name", new string[] { "Field Information" })]
        public string EditedField
        {
            get
            {
                // In edit mode the last selection is returned. Otherwise the getter falls back to
                // FieldName, so a column that only has FieldName set still shows its field.
                if (InFieldEditMode)
                    return editedField;
                else
                    return FieldName;
            }
            set
            {
                // The selection overwrites FieldName and also Title, so any custom title is
                // replaced by the field name, and the Title setter raises its own notification.
                editedField = value;
                FieldName = editedField;
                Title = editedField;

                // For example, with Fields {"Name","Created"} and FieldTypes
                // {"System.String","System.DateTime"}, choosing "Created" gives index 1 and
                // FullTypeName "System.DateTime". A name not in Fields gives -1, and FullTypeName
                // keeps its previous value.
                int index = Array.IndexOf(Fields, editedField);
                if (index >= 0)
                {
                    FullTypeName = FieldTypes[index];
                }

                OnPropertyChanged("EditedField");
                // IsNumeric is raised too, since the numeric format row also depends on
                // FullTypeName.
                OnPropertyChanged("IsDateTime");
                OnPropertyChanged("IsNumeric");
            }

        }

        [PropertyHidden]
        public string[] Fields { get; set; }

        /// <summary>
        /// Returns Title, which is null until a title is set or a field is chosen.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }



        [PropertyHidden]
        public bool IsDateTime
        {
            get
            {
                // When FullTypeName is null, or Type.GetType cannot resolve it and returns null,
                // the column counts as not date-time.
                if (FullTypeName != null)
                {
                    Type type = Type.GetType(FullTypeName);
                    if (type != null)
                        return FormatUtilities.IsDateTime(type);
                }
                return false;
            }
        }

        [PropertyHidden]
        public bool IsNumeric
        {
            get
            {
                // Follows the same rule as IsDateTime: an unset or unresolvable type name gives
                // false.
                if (FullTypeName != null)
                {
                    Type type = Type.GetType(FullTypeName);
                    if (type != null)
                        return FormatUtilities.IsNumber(type);
                }
                return false;
            }
        }



        /// <summary>
        /// DateTimeFormat and NumericFormat share slot 0 under "Formatting". Each row is hidden
        /// while its matching flag is false.
        /// </summary>
        [PropertyClassification(0, "Format", new string[] { "Formatting" })]
        [PropertyHiddenByValue("IsDateTime", false)]
        [WritableValue]
        public DateTimeFormat DateTimeFormat
        {
            get { return dateTimeFormat; }
            set { dateTimeFormat = value; }
        }

        [WritableValue]
        [PropertyClassification(0, "Format", new string[] { "Formatting" })]
        [PropertyHiddenByValue("IsNumeric", false)]
        public NumberFormat NumericFormat
        {
            get { return numericFormat; }
            set { numericFormat = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Builds the event arguments and raises PropertyChanged with the given name. Nothing
        /// happens when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }
        }
    }
}

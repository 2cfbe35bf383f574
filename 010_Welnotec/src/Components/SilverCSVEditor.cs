/*
 * Describes a designer-configurable CSV editor control whose data is a FileData value. The header,
 * read-only and expected-column settings are plain fields, and each setter stores its value and
 * then raises a change notification under the property's own name. DefaultValue only re-exposes
 * the base value so that it can carry its own designer attributes.
 */
namespace Welnotec.Components
{
    using System.ComponentModel;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Data.DataTypes;
    using TorveNor;
    using TorveNor.ServiceLayer.Utilities;
    using TorveNor.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;

    public sealed class SilverCSVEditor : DataContentBase<object, FileData>
    {
		private bool showHeaders;
        [PropertyClassification(0, "First Row is Header", new string[] { "Header" })]
        [WritableValue]
        public bool ShowHeaders { get => showHeaders; set { showHeaders = value; OnPropertyChanged(nameof(ShowHeaders)); } }

        private bool readOnly;
        [PropertyClassification(10, "Info Only", new string[] { "Data" })]
        [WritableValue]
        public bool ReadOnly
        {
            get => readOnly;
            set
            {
                readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }


		/// <summary>
		/// The field is named expectedColumns but is exposed as ColumnsExpected. The value is kept
		/// exactly as given, with no range check, so zero or negative counts are accepted.
		/// </summary>
		private int expectedColumns;
        [PropertyClassification(0, "Columns Expected", new string[] { "Validation" })]
        [WritableValue]
        public int ColumnsExpected
        {
            get { return expectedColumns; }
            set
            {
                expectedColumns = value;
                OnPropertyChanged(nameof(ColumnsExpected));
            }
        }

        [PropertyClassification(2, "CSV File", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValueComparable(nameof(StaticInput), false, ComparisonType.EQ)]
        public override FileData DefaultValue
        {
                get => base.DefaultValue;
                set => base.DefaultValue = value;
        }
    }
}

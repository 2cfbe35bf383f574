/*
 * Holds the designer settings of a form element whose data value is a FileData: a header-row flag,
 * an expected column count, an info-only flag and a list of column validators. Each setter stores
 * its value and raises a change notice under that property's own name. The validator list is the
 * only value these stream methods write and read back, and it is handled after the base class has
 * done its own part.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Data.DataTypes;
using Decisions.Silverlight.UI.Forms;
using CSVModifier.HelperClass;
using TorveNor.Design.ConfigurationStorage;
using System.Collections.Generic;
using System;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverCSVEditor : DataContentBase<object, FileData>
    {
        private bool showHeaders = false;
        private int expectedColumns;
        private bool readOnly = false;
        /// <summary>
        /// Null until Read or the setter assigns it; Read supplies an empty list when the stream
        /// has no entry.
        /// </summary>
        private List<ColumnValidator> colValidators; 

        [PropertyClassification(0, "First Row is Header", new string[] { "Header" })]
        [WritableValue]
        public bool ShowHeaders {
            get {
                return this.showHeaders;
            }
            set {
                this.showHeaders = value;
                this.OnPropertyChanged("ShowHeaders");
            }
        }

        [PropertyClassification(10, "Info Only", new string[] { "Data" })]
        [WritableValue]
        public bool ReadOnly {
            get {
                return this.readOnly;
            }
            set {
                this.readOnly = value;
                this.OnPropertyChanged("ReadOnly");
            }
        }
        [WritableValue]
        [PropertyClassification(0, "Columns Expected", new string[] { "Validation" })]
        public int ColumnsExpected {
            get {
                return this.expectedColumns;
            }
            set {
                this.expectedColumns = value;
                this.OnPropertyChanged("ColumnsExpected");
            }
        }

        /// <summary>
        /// Storage stays in the base class, and the override only forwards, so its effect is to
        /// attach these attributes to the inherited value.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "CSV File", new string[] { "Data" })]
        [PropertyHiddenByValueComparable("StaticInput", false, ComparisonType.Equals)]
        public override FileData DefaultValue {
            get {
                return base.DefaultValue;
            }
            set {
                base.DefaultValue = value;
            }
        }       

        [PropertyHidden]
        public List<ColumnValidator> ColValidators 
        {
            get { return colValidators; }
            set { colValidators = value; }
        }
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // The key "ColumnsValidators" must match the one Save writes, or saved validators load
            // back as an empty list.
            this.ColValidators = stream.GetValue<List<ColumnValidator>>("ColumnsValidators", new List<ColumnValidator>());
        }
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("ColumnsValidators", this.ColValidators);
        }
    }
}

using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Report.SubcalcFields
{
    /// <summary>A calculated field of a report (a sub-total, a chart series): the calculation over a field, named by its output.</summary>
    [Writable]
    public class SubCalcFieldDefinition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [WritableValue]
        public string OutputName { get; set; }

        [WritableValue]
        public string FieldName { get; set; }

        [WritableValue]
        public CalculationType TypeOfCalc { get; set; }

        [WritableValue]
        public string Format { get; set; }

        /// <summary>The color the field's series is drawn in.</summary>
        [WritableValue]
        public Decisions.Silverlight.UI.Utilities.DesignerColor Color { get; set; }

        /// <summary>With a matrix as the chart's source: the series are the matrix's rows (else its columns).</summary>
        [WritableValue]
        public bool IsFromRowDimension { get; set; }
    }
}

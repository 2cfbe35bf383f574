/*
 * Holds one aggregated value of a report matrix, with its label, display format, colour,
 * navigation flag and path. The value can be replaced later through UpdateValue, which raises
 * PropertyChanged so bound views refresh; the other properties raise no notification.
 */
using System.ComponentModel;
using TorveNor.Design.Report.Matrix;
using Decisions.Silverlight.UI.Utilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class AggregatedDataItem : INotifyPropertyChanged
    {
        public IntersectionData Intersection { get; set; }

        public string Label { get; private set; }
        public object Value { get; private set; }

        public bool Navigable { get; private set; }

        public string Format { get; private set; }

        public DesignerColor Color { get; set; }

        public bool UseCustomColor { get; set; }

        public string[] Path { get; set; }

        public AggregatedDataItem(string label, object value, bool navigable)
        {
            Label = label;
            Value = value;
            Navigable = navigable;
        }

        /// <summary>
        /// Chains to the label/value constructor, then adds intersection and format; the shorter
        /// constructor leaves both null.
        /// </summary>
        public AggregatedDataItem(IntersectionData intersection, string label, object value, string format, bool navigable)
            :this(label, value, navigable)
        {
            Intersection = intersection;
            Format = format;
        }

        internal void UpdateValue(object newValue)
        {
            // Both operands are object, so == compares references: two separately boxed equal
            // numbers differ and still raise the event.
            if (Value == newValue) return;
            Value = newValue;
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

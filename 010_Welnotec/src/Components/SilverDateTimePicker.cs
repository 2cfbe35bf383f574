/*
 * Configures a date-and-time picker built like the date-only picker. The value getter falls back
 * when unset, and the alignment getters map Default to Center and Middle. Unlike that sealed
 * class, this one is left open for subclassing.
 */
namespace Welnotec.Components
{
    using System;
    using System.ComponentModel;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;

    public class SilverDateTimePicker : DataContentBase<object, DateTime>
    {
        [PropertyClassification(0, "DateTime", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue(nameof(StaticInput), true, false)]
        [DateTimeEditor]
        public override DateTime DefaultValue
        {
            // DateTime.MinValue means "unset" and becomes DateTime.Now, including the time of day,
            // when read.
            get => base.DefaultValue == DateTime.MinValue ? DateTime.Now : base.DefaultValue;
            // Because the fallback is computed on every read, two reads of an unset value can give
            // different times.
            set => base.DefaultValue = value;
        }

        private LabelAlignment alignment;

        [PropertyClassification(0, "Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelAlignment LabelAlignment
        {
            // A stored Default is reported as Center; any other value is returned unchanged.
            get { return alignment == LabelAlignment.Default ? LabelAlignment.Center : alignment; }
            set
            {
                this.alignment = value;
                OnPropertyChanged(nameof(LabelAlignment));
            }
        }

        private LabelVerticalAlignment labelVerticalAlignment;

        [PropertyClassification(1, " Vertical Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            // A stored Default is reported as Middle, so Default is never returned from this
            // getter.
            get { return labelVerticalAlignment == LabelVerticalAlignment.Default ? LabelVerticalAlignment.Middle : labelVerticalAlignment; }
            set
            {
                this.labelVerticalAlignment = value;
                OnPropertyChanged(nameof(LabelVerticalAlignment));
            }
        }
    }
}

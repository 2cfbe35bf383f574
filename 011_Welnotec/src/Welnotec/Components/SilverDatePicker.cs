/*
 * Designer settings for a date form element whose value is a nullable DateTime: horizontal and
 * vertical alignment with fallback defaults, plus a design-time date.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverDatePicker : DataContentBase<object, DateTime?>
    {
        private DateTime? defaultDate;

        private LabelAlignment alignment;
        [PropertyClassification(0, "Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // A stored none reads back as Center, so an alignment left as none shows as
                // centred. The setter still stores none as given.
                if (alignment == LabelAlignment.none)
                    return LabelAlignment.Center;
                return this.alignment;
            }
            set 
            {
                this.alignment = value;
                OnPropertyChanged("LabelAlignment");
            }
        }

        private LabelVerticalAlignment labelVerticalAlignment;

        [WritableValue]
        [PropertyClassification(1, " Vertical Alignment", new string[] { "Common" })]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                // None reads back as Middle in the same way, while the stored value keeps none.
                if (labelVerticalAlignment == LabelVerticalAlignment.none)
                    return LabelVerticalAlignment.Middle;
                return this.labelVerticalAlignment;
            }
            set
            {
                this.labelVerticalAlignment = value;
                this.OnPropertyChanged("LabelVerticalAlignment");
            }
        }

        [DateEditor]
        [PropertyClassification(0, "Date", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue]
        public override DateTime? DefaultValue
        {
            get
            {
                return this.defaultDate;
            }
            set
            {
                this.defaultDate = value;
                this.OnPropertyChanged("DefaultValue");
            }
        }
       
    }
}

/*
 * Designer settings for a date-and-time form element whose value is a non-nullable DateTime:
 * alignment with fallbacks, and a default value that tracks the clock while unset.
 */
using TorveNor.Data.DataTypes;
using TorveNor.Data.ADOHelpers;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public class SilverDateTimePicker : DataContentBase<object, System.DateTime>
    {
        private LabelAlignment alignment;
        [PropertyClassification(0, "Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // A stored none reads back as Center, while the setter keeps none as given.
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

        [PropertyClassification(1, " Vertical Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                // A stored none reads back as Middle, following the same pattern as the horizontal
                // alignment.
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

        [WritableValue]
        [DateTimeEditor]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(0, "DateTime", new string[] { "Data" })]
        public override System.DateTime DefaultValue
        {
            get 
            { 
                // MinValue is the unset state of a non-nullable DateTime, so it is swapped for
                // DateTime.Now on every read. Two reads a second apart give different values, and
                // any other stored value comes back unchanged.
                return (base.DefaultValue == System.DateTime.MinValue ? System.DateTime.Now : base.DefaultValue);
            }
            set
            {
                // Setting MinValue stores no default, so the getter supplies the current time
                // whenever it is read.
                base.DefaultValue = value;
            }
        }
    }
}

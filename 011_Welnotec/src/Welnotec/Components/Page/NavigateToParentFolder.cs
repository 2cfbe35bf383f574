/*
 * Configures a button with horizontal and vertical label alignment settings. Each getter maps the
 * enum's zero value, which is what an unassigned field holds, to a default: Left horizontally and
 * Middle vertically. Each setter stores whatever it is given and always raises a change
 * notification.
 */
using System;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using Welnotec.Components;

namespace Welnotec.Components.Page
{
    public class NavigateToParentFolder : Components.ConfigurableButton
    {
        LabelAlignment alignment;
        LabelVerticalAlignment labelVerticalAlignment;

        [WritableValue]
        [PropertyClassification(0, "Alignment", new String[] { "Common" })]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // Zero is what the field holds before any assignment, so an unset button reads as
                // Left; for example, a freshly created instance returns Left even though the field
                // was never written.
                if (alignment == 0) return LabelAlignment.Left;
                return alignment;
            }
            set
            {
                alignment = value;
                this.OnPropertyChanged("LabelAlignment");
            }
        }

        [WritableValue]
        [PropertyClassification(1, " Vertical Alignment", new String[] { "Common" })]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                // Same zero-to-default rule as LabelAlignment, giving Middle for an unset vertical
                // alignment.
                if (labelVerticalAlignment == 0) return LabelVerticalAlignment.Middle;
                return labelVerticalAlignment;
            }
            set
            {
                labelVerticalAlignment = value;
                this.OnPropertyChanged("LabelVerticalAlignment");
            }
        }
    }
}

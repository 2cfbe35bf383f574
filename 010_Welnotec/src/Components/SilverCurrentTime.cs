/*
 * Holds the display settings of a current-time control: the font attributes for the time text, and
 * a tab order kept in a local field without change notification.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;

namespace Welnotec.Components
{
    public class SilverCurrentTime : ContentBase<object>
    {
        private LabelAttributes timeFont;
        [PropertyClassification(1, "Time Font Attributes", new string[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get => timeFont;
            set
            {
                // A null assignment is replaced with a new LabelAttributes, so once set the
                // property never holds null; before any assignment the field is still null.
                if (value == null)
                    timeFont = new LabelAttributes();
                else
                    timeFont = value;
                OnPropertyChanged(nameof(TextFont));
            }
        }

        int tabOrder;
        [PropertyHidden]
        public override int TabOrder { get => tabOrder; set => tabOrder = value; }
    }
}

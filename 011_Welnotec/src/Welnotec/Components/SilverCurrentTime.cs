/*
 * Designer settings for a form element showing the current time: a font setting and a tab order
 * kept in this class.
 */
using System;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverCurrentTime : ContentBase<object>
    {
        private LabelAttributes timeFont;
        private int tabOrder;

        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(1, "Time Font Attributes", new string[] { "Common" })]
        public LabelAttributes TextFont
        {            
            get
            {
                return this.timeFont;
            }
            set
            {
                // Null is replaced with a fresh LabelAttributes, so after any set the getter never
                // returns null; before the first set it still returns null.
                if (value == null)
                    this.timeFont = new LabelAttributes();
                else
                    this.timeFont = value;
                OnPropertyChanged("TextFont");
            }
        }

        [PropertyHidden]
        public override int TabOrder {
            get {
                return tabOrder;
            }
            set {
                tabOrder = value;
            }
        }
    }
}

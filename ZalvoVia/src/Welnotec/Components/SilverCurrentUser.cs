/*
 * Holds the design settings of a current-user label: its font attributes, chosen through the
 * label-attributes editor, and a tab order that is hidden from the property grid and kept in a
 * local field.
 */
namespace Welnotec.Components
{
    using System;

    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using Decisions.Silverlight.UI.Utilities;

    public class SilverCurrentUser : ContentBase<object>
    {
        private LabelAttributes userFontAttributes;
        private int aou;

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(1, "User Font Attributes", "Common")]
        public LabelAttributes UserFontAttributes
        {
            get
            {
                return this.userFontAttributes;
            }
            set
            {
                // Null is replaced by a new LabelAttributes instance, so after any set the getter
                // returns a usable object.
                if(value == null)
                    this.userFontAttributes = new LabelAttributes();
                else
                    this.userFontAttributes = value;

                this.OnPropertyChanged("UserFontAttributes");
            }
        }

        [PropertyHidden]
        public override int TabOrder
        {
            get
            {
                return aou;
            }
            set
            {
                // The value stays in this class and does not reach the base TabOrder.
                aou = value;
            }
        }
    }
}

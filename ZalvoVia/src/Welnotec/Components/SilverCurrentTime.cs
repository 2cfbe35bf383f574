/*
 * Holds the design settings of a current-time label: font attributes edited through the
 * label-attributes editor, and a tab order that is kept in its own field and hidden from the
 * property grid.
 */
namespace Welnotec.Components
{
    using System;

    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using Decisions.Silverlight.UI.Utilities;


    public class SilverCurrentTime : ContentBase<object>
    {
        private LabelAttributes timeFont;
        private int aot;

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(1,"Time Font Attributes","Common")]
        public LabelAttributes TextFont
        {
            get
            {
                return this.timeFont;
            }
            set
            {
                // A null assignment becomes a fresh LabelAttributes, so TextFont never reads back
                // null once it has been set.
                if(value == null)
                    this.timeFont = new LabelAttributes();
                else
                    this.timeFont = value;

                this.OnPropertyChanged("TextFont");
            }
        }

        [PropertyHidden]
        public override int TabOrder
        {
            get
            {
                return aot;
            }
            set
            {
                // Stored in this class rather than passed to the base property.
                aot = value;
            }
        }
    }
}

/*
 * Holds the settings of a text label: the text, its styling in a LabelAttributes object, and its
 * horizontal and vertical alignment. The alignment getters map None to a default, so callers never
 * receive None. The Attributes setter replaces null with a new LabelAttributes.
 */
using System;

using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Flow;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public class SilverTextBlock : ContentBase<object>
    {

        private LabelAttributes labelAttributes;
        private string text;

        private  LabelAlignment alignment;

        /// <summary>
        /// The Text setter calls OnPropertyChanged only when the value differs, so assigning the
        /// same string does nothing.
        /// </summary>
        [EmptyStringRuleAttribute]
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        public virtual string Text { get { return text; } set { if (text != value) { text = value; OnPropertyChanged("Text"); } } }
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes Attributes
        {
            get { return this.labelAttributes; }
            // Null becomes a new LabelAttributes. The field itself starts null, so Attributes
            // returns null until it is first assigned.
            set { if (value == null) this.labelAttributes = new LabelAttributes(); else this.labelAttributes = value; OnPropertyChanged("Attributes"); }
        }

        [WritableValue]
        [PropertyClassification(3, "Alignment", new string[] { "Common" })]
        public LabelAlignment LabelAlignment
        {
            // None reads as Left. Because the field's default is None, an alignment that was never
            // set reads as Left.
            get { if (this.alignment == LabelAlignment.None) return LabelAlignment.Left; else return this.alignment; }
            set { this.alignment = value; OnPropertyChanged("LabelAlignment"); }
        }
        private LabelVerticalAlignment labelVerticalAlignment = LabelVerticalAlignment.Middle;
        [WritableValue]
        [PropertyClassification(4, " Vertical Alignment", new string[] { "Common" })]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            // None reads as Middle, and the field also starts at Middle.
            get { if (this.labelVerticalAlignment == LabelVerticalAlignment.None) return LabelVerticalAlignment.Middle; else return this.labelVerticalAlignment; }
            set { this.labelVerticalAlignment = value; OnPropertyChanged("LabelVerticalAlignment"); }
        }
    }
}

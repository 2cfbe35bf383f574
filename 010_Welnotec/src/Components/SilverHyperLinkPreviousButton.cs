/*
 * Previous-step hyperlink component whose caption is its component name, with a font setting.
 * ComponentName is redeclared with new, carrying its own attributes and raising both ComponentName
 * and Text notifications; Text writes through it.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    public sealed class SilverHyperLinkPreviousButton : BasePreviousButton<object>
    {
        private LabelAttributes buttonFontAttributes = null;

        [WritableValue]
        [EmptyStringRule(TorveNor.BreakLevel.Low)]
        [PropertyClassification(1, "Text", new string[] { "Common" })]
        public string Text
        {
            get
            {
                return this.ComponentName;
            }
            set
            {
                // this.ComponentName resolves to the new property here, which already raises both
                // notifications, so each Text write raises ComponentName and Text twice.
                this.ComponentName = value;
                OnPropertyChanged("ComponentName");
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(0, "Name", new string[] { "Common" })]
        [WritableValue]
        public new string ComponentName
        {
            get
            {
                return base.ComponentName;
            }
            set
            {
                base.ComponentName = value;
                OnPropertyChanged("ComponentName");
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return this.buttonFontAttributes;
            }
            set
            {
                // A null font becomes a new LabelAttributes, so the getter returns null only
                // before the first write.
                if (value == null)
                    this.buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }
}

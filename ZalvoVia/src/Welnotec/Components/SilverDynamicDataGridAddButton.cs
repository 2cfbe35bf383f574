/*
 * Form component for a grid's add button, with a font setting and a caption. The caption has no
 * field of its own and is stored in the base class's ComponentName.
 */
using System;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public class SilverDynamicDataGridAddButton : ContentBase<object>
    {
        public SilverDynamicDataGridAddButton() { }

        private bool isFontAttributesInitialized = false;
        private LabelAttributes buttonFontAttributes;

        [WritableValue]
        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // A null assignment is replaced with a new LabelAttributes, so a value set here is
                // never null. The backing field stays null until the setter has run.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }


        [EmptyStringRule]
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        public string Text
        {
            // Reading and writing Text goes straight through ComponentName, so changing one
            // changes the other.
            get { return this.ComponentName; }
            set { this.ComponentName = value; }
        }
    }
}

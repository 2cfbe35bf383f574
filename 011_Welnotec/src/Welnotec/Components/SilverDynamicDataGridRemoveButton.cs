/*
 * Describes a remove button component whose caption is its component name and whose font can be
 * edited in the designer. It has the same shape as the add button and persists nothing beyond what
 * the base class handles.
 */
namespace Welnotec.Components
{
    using TorveNor;
    using Decisions.Silverlight.UI.Core;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Utilities.validation.Rules;

    public class SilverDynamicDataGridRemoveButton : ContentBase<object>
    {
        private bool isFontAttributesInitialized;

        private LabelAttributes buttonFontAttributes;


        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }

            // Null is swapped for a new LabelAttributes before the change is announced, so the
            // stored font is never null after a set.
            set
            {
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;

                this.OnPropertyChanged("TextFont");
            }
        }

        /// <summary>
        /// No separate field backs Text: it is ComponentName, checked by the empty-string rule at
        /// BreakLevel.High.
        /// </summary>
        [EmptyStringRule(BreakLevel.High)]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        [WritableValue]
        public string Text
        {
            get { return ComponentName; }
            set { ComponentName = value; }
        }

    }
}

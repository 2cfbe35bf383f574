/*
 * Holds the display settings of a current-user control: the font attributes for the user text, and
 * a tab order overridden to live in a local field without change notification.
 */
namespace Welnotec.Components
{
    using System;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor;
    using TorveNor.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;

    public class SilverCurrentUser : ContentBase<object>
    {
        private LabelAttributes userFontAttributes;
        [PropertyClassification(1, "User Font Attributes", new string[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes UserFontAttributes
        {
            get => userFontAttributes;
            set
            {
                // Null becomes a fresh LabelAttributes, so after any assignment the getter never
                // returns null; until then it can.
                if (value == null)
                    userFontAttributes = new LabelAttributes();
                else
                    userFontAttributes = value;
                OnPropertyChanged(nameof(UserFontAttributes));
            }
        }

        int tabOrder;
        [PropertyHidden]
        public override int TabOrder { get => tabOrder; set => tabOrder = value; }
    }
}

/*
 * Designer settings for a form element showing the current user, holding only a font setting and a
 * tab order kept locally.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using System;
using TorveNor.Design.Flow;
using TorveNor.Security;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverCurrentUser : ContentBase<object>
    {
        private LabelAttributes userFontAttributes;
        private int tabOrder;

        [PropertyClassification(1, "User Font Attributes", new string[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes UserFontAttributes
        {
            get
            {
                return this.userFontAttributes;
            }
            set
            {
                // A null value is replaced with a new LabelAttributes, so any set leaves a
                // non-null font; until then the field and getter stay null.
                if (value == null)
                    this.userFontAttributes = new LabelAttributes();
                else
                    this.userFontAttributes = value;
                OnPropertyChanged("UserFontAttributes");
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

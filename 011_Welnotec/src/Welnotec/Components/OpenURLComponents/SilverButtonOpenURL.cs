/*
 * Designer model for an open-URL button. It adds a Text property that reads and writes the
 * inherited ComponentName, and a font-attributes property stored in a field that raises
 * OnPropertyChanged when set.
 */
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.UndoRedo;
using TorveNor.Utilities.validation.Rules;
using TorveNor;
using System;

namespace Welnotec.Components.OpenURLComponents
{
    public class SilverButtonOpenURL : BaseOpenURL<object>
    {
        [PropertyClassification(1, "Text", new[] { "Common" })]
        [EmptyStringRule(BreakLevel.Info)]
        [WritableValue]
        public string Text
        {
            // Text has no storage of its own: reading it returns ComponentName, and setting it
            // changes ComponentName.
            get { return base.ComponentName; }
            set { base.ComponentName = value; }
        }

        private LabelAttributes buttonFontAttributes;

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // A null assignment is replaced by a new LabelAttributes, so the getter can return
                // null only before the first set.
                if (value == null)
                    this.buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }
}

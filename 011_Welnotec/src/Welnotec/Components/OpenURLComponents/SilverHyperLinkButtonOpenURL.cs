/*
 * Designer model for an open-URL hyperlink button whose Text and ComponentName are two views of
 * the base ComponentName. Each setter raises change notices for both names, so an editor bound to
 * either one refreshes. Label attributes are kept in a plain field and announced when set.
 */
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor;
using System;

namespace Welnotec.Components.OpenURLComponents
{
    public class SilverHyperLinkButtonOpenURL : BaseOpenURL<object>
    {
        [PropertyClassification(1, "Text", new[] { "Common" })]
        [EmptyStringRule(BreakLevel.Info)]
        [WritableValue]
        public string Text
        {
            get { return this.ComponentName; }
            set
            {
                this.ComponentName = value;
                this.OnPropertyChanged("ComponentName");
                this.OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// The new modifier hides the base ComponentName so this class can attach its own
        /// classification and the extra Text notice. Code that holds a base-typed reference reaches
        /// the base property directly and skips the notices raised here.
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Name", new[] { "Common" })]
        public new string ComponentName
        {
            get { return base.ComponentName; }
            set
            {
                base.ComponentName = value;
                this.OnPropertyChanged("ComponentName");
                this.OnPropertyChanged("Text");
            }
        }
        private LabelAttributes labelAttributes;
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }
    }
}

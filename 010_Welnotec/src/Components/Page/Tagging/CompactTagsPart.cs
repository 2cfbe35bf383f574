/*
 * Holds the design-time settings of a form component for tags: a label width and label attributes,
 * and an option to restrict tags to one chosen tag type. Each setter raises a change notification
 * under its own property name, except that LabelWidth skips it when the value is equal.
 */
using Decisions.Silverlight.UI.Utilities;
using Decisions.Support;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Utilities;

namespace Welnotec.Components.Page.Tagging
{
    public class CompactTagsPart : Decisions.Silverlight.UI.Forms.SilverFormComponentBase
    {
        private double labelWidth;
        private LabelAttributes labelAttributes;
        private bool restrictedTagsOnly;
        private string restrictByType;

        [WritableValue]
        [PropertyClassification(2, "Label attributes", "Label")]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor, Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get
            {
                // Null until the setter is first called; after any assignment it is non-null
                // because null is replaced by a new LabelAttributes.
                return labelAttributes;
            }
            set
            {
                if (value == null)
                    labelAttributes = new LabelAttributes();
                else
                    labelAttributes = value;
                OnPropertyChanged(nameof(LabelAttributes));
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Label width", "Label")]
        public double LabelWidth
        {
            get { return labelWidth; }
            set
            {
                // Exact double comparison through the getter; assigning the current width returns
                // before the notification.
                if (LabelWidth == value)
                    return;
                labelWidth = value;
                OnPropertyChanged(nameof(LabelWidth));
            }
        }

        [PropertyClassification(1, "Restrict Tags", "Restricted Tags Only")]
        [WritableValue]
        public bool RestrictedTagsOnly
        {
            get => this.restrictedTagsOnly;
            set
            {
                this.restrictedTagsOnly = value;
                this.OnPropertyChanged(nameof(this.RestrictedTagsOnly));
            }
        }

        /// <summary>
        /// Shares the label, order and category of RestrictedTagsOnly, and its visibility is keyed
        /// to that flag; the picker offers tag type elements.
        /// </summary>
        [PropertyClassification(1, "Restrict Tags", "Restricted Tags Only")]
        [PropertyHiddenByValue(nameof(RestrictedTagsOnly), true)]
        [WritableValue]
        [TypePickerEditor(TypeCategory.TagTypeElement)]
        public string RestrictByType
        {
            get => this.restrictByType;
            set
            {
                this.restrictByType = value;
                this.OnPropertyChanged(nameof(this.RestrictByType));
            }
        }
    }
}

/*
 * A form component for a compact tag display, with label layout settings and an optional
 * restriction of tags to one chosen type. Every setter raises a change notification under its own
 * property name, except that LabelWidth skips it when the value is unchanged. RestrictByType is
 * shown only while RestrictedTagsOnly is true.
 */
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;
using System;

namespace Welnotec.Components.Page.Tagging
{
    public class CompactTagsPart : SilverFormComponentBase
    {
        double labelWidth;
        LabelAttributes labelAttributes;

        /// <summary>
        /// The editor is named by an assembly-qualified type string rather than by a type
        /// reference.
        /// </summary>
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor, Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Label" })]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return labelAttributes;
            }
            set
            {
                // Null is replaced with a new LabelAttributes. The field starts out null, though,
                // so the getter returns null until the setter first runs.
                if (value == null)
                    labelAttributes = new LabelAttributes();
                else
                    labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        [PropertyClassification(1, "Label width", new string[] { "Label" })]
        [WritableValue]
        public double LabelWidth
        {
            get
            {
                return labelWidth;
            }
            set
            {
                // Uses exact double comparison; assigning the same value raises no notification.
                if (LabelWidth == value)
                    return;

                labelWidth = value;
                this.OnPropertyChanged("LabelWidth");
            }
        }

        private bool restrictedTagsOnly;

        [WritableValue]
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        public bool RestrictedTagsOnly
        {
            get
            {
                return restrictedTagsOnly;
            }
            set
            {
                restrictedTagsOnly = value;
                this.OnPropertyChanged("RestrictedTagsOnly");
            }
        }

        private string restrictByType;

        /// <summary>
        /// Shares position 1 and the category of RestrictedTagsOnly, so the two appear together.
        /// </summary>
        [PropertyHiddenByValue("RestrictedTagsOnly", true, false)]
        [TypePickerEditor(TorveNor.Design.Properties.Attributes.TypeCategory.Default)]
        [WritableValue]
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        public string RestrictByType
        {
            get
            {
                return restrictByType;
            }
            set
            {
                // The type is kept when RestrictedTagsOnly is turned off; only its visibility
                // changes.
                restrictByType = value;
                this.OnPropertyChanged("RestrictByType");
            }
        }
    }
}

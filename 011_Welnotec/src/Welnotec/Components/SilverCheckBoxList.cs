/*
 * Describes a check box list component built on ListBase<object>. It adds a label font setting and
 * maps an obsolete selection property onto the base SelectedItemDataName.
 */
namespace Welnotec.Components
{
    using Decisions.Silverlight.UI.Core;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using System;

    public class SilverCheckBoxList : ListBase<object>
    {
        private LabelAttributes labelAttributes;

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // A value stored under the obsolete property's key is copied into SelectedItemDataName
            // after the base read, so either name yields the same selection.
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }

        /// <summary>
        /// Forwards both ways to SelectedItemDataName and keeps no state of its own.
        /// </summary>
        [PropertyHidden]
        [System.Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string SelectedItemsDataName
        {
            get { return SelectedItemDataName; }
            set { SelectedItemDataName = value; }
        }

        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
             }
        }

    }
}

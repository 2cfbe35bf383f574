/*
 * Implements a radio-button list form component on top of ListBase, adding a border toggle and
 * label styling. The older DataName property is kept hidden and forwards to SelectedItemDataName.
 * Read copies a stored DataName entry into the same place, so saved data that still uses that key
 * loads into the current property.
 */
using System;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverRadioButtonList : ListBase<Object>
    {

        /// <summary>
        /// Border is on unless turned off.
        /// </summary>
        private Boolean isBorderNeeded = true;

        [PropertyClassification(1, "Border", "Common")]
        [WritableValue()]
        public Boolean IsBorderNeeded
        {
            get
            {
                return this.isBorderNeeded;
            }

            set
            {
                this.isBorderNeeded = value;
                this.OnPropertyChanged("IsBorderNeeded");
            }
        }

        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        [PropertyHidden()]
        public string DataName 
        { 
            get
            {
                // Reads and writes the base SelectedItemDataName, so the two names can never
                // differ.
                return this.SelectedItemDataName;
            }

            set
            {
                this.SelectedItemDataName = value;
            }
        }

        private LabelAttributes labelAttributes;

        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [WritableValue()]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }

            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        public SilverRadioButtonList()
            : base()
        {
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Runs after base.Read, so a stored DataName entry wins over whatever the base loaded
            // for SelectedItemDataName; if the key is absent, the base value stays.
            if (stream.ContainsValue("DataName"))
            {
                this.SelectedItemDataName = stream.GetValue<String>("DataName");
            }
        }

    }

}

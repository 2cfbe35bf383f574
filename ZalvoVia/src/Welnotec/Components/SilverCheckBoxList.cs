/*
 * Multi-select list component built on ListBase. It reports MultipleSelect as its output type and
 * adds a label font property. SelectedItemsDataName is kept as a hidden, obsolete alias that reads
 * and writes SelectedItemDataName. Read moves a stored "SelectedItemsDataName" value onto
 * SelectedItemDataName after the base read.
 */
namespace Welnotec.Components
{
    using System;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Utilities.validation.Rules;
    using Decisions.Silverlight.UI.Core;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using Decisions.Silverlight.UI.Utilities;
    using System.ServiceModel;
    using TorveNor.ServiceLayer.Services.ContextData;

    public class SilverCheckBoxList : ListBase<object>
    {
        LabelAttributes labelAttributes;

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Runs after base.Read, so a value stored under this key overrides whatever the base
            // read put into SelectedItemDataName.
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }
        
        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string SelectedItemsDataName
        {
            get { return this.SelectedItemDataName; }
            set { this.SelectedItemDataName = value;  }
        }

        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }

            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }
        
        public SilverCheckBoxList() : base() { }
        /// <summary>
        /// The implicit parameterless base constructor runs first; only ComponentId is set here.
        /// </summary>
        public SilverCheckBoxList(Guid componentId) { this.ComponentId = componentId; }

        /// <summary>
        /// Marks this list as allowing several selected items.
        /// </summary>
        public override OutputSelectionType GetOutputType() { return OutputSelectionType.MultipleSelect; }
        
    }
}

/*
 * Text block component that records form data changes and refers to a flow. FormDataChanged does
 * not act at once. It stores a flag and the changed paths so they can be picked up later through
 * RunFormDataChanged and FormDataChangedParameter. FlowId and FlowInputData are designer settings,
 * and GetElementUsages reports the chosen flow as a usage with the role Flow.
 */
using Decisions.Silverlight.UI.Core;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Mapping.InputImpl;

using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Serialization;
using Welnotec.Components;
using TorveNor;
using TorveNor.Design;
using TorveNor.Design.Properties.UndoRedo;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System.Windows;

namespace Welnotec.Components
{
    public class SilverTileLabel : SilverTextBlock, IDataDependentComponent, IElementLinkProvider
    {
        public void FormDataChanged(string[] dataPaths)
        {
            // The flag stays true until some caller sets RunFormDataChanged to false. The paths
            // array is stored by reference, not copied.
            this.RunFormDataChanged = true;
            this.FormDataChangedParameter = dataPaths;
        }

        private bool runFormDataChangedValue;
        /// <summary>
        /// This private property wraps the field, and RunFormDataChanged reads and writes through
        /// it, so both names refer to the same value.
        /// </summary>
        private bool runFormDataChanged
        {
            get { return this.runFormDataChangedValue; }
            set { this.runFormDataChangedValue = value; }
        }
        public bool RunFormDataChanged
        {
            get { return this.runFormDataChanged; }
            set { this.runFormDataChanged = value; }
        }

        private object formDataChangedParameter;
        public object FormDataChangedParameter
        {
            get { return this.formDataChangedParameter; }
            set { this.formDataChangedParameter = value; }
        }

        private DataDependentComponentHelper dataComponentHelper;
        public DataDependentComponentHelper Data
        {
            get { return this.dataComponentHelper; }
            set { this.dataComponentHelper = value; }
        }
        [PropertyClassification(1, "Flow ID", new[] { "Input Data" })]
        [WritableValue]
        [ElementRegistrationPickerEditor(TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.Flow)]
        public string FlowId { get { return flowId; } set {  flowId = value;  OnPropertyChanged("FlowId"); } }
        private string flowId;
        
        [PropertyClassification(2, "Flow Input Data", new[] { "Input Data" })]
        [ArrayTypeEditor(true, true, false,true, ArraySortOrder.Off)]
        [WritableValue]
        public SilverLabelInputData[] FlowInputData
        {
            // Null storage is exposed as an empty array, so the array editor and other readers
            // never receive null.
            get { return flowInputData ?? new SilverLabelInputData[0]; }
            set { flowInputData = value; OnPropertyChanged("FlowInputData"); }
        }
        SilverLabelInputData[] flowInputData = null;
        public ElementUsageData[] GetElementUsages()
        {
            // A whitespace-only ID counts as no flow, and in that case null is returned rather
            // than an empty array.
            if (!string.IsNullOrWhiteSpace(this.FlowId))
            {
                 return new ElementUsageData[] {new ElementUsageData(){ Role="Flow", ToEntityId = this.FlowId }};
            }
            return null;
        }
    }
}

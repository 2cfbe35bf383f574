/*
 * Combo box list component that takes its items from one of three sources chosen by
 * ListInputSource: a static list, a data name, or the output of a flow. With the flow source,
 * ConsumeData and FormDataChanged both call PerformFlowSearch. That method builds name/value pairs
 * from FlowInputData and runs the flow synchronously for the current user. It installs the first
 * result value as the items source, or clears the items when there is none. FormDataChanged reads
 * form data from the Data helper, so Data must be assigned before that path runs. SetSelectedItems
 * matches incoming items by key against the current source; when nothing matches, it appends the
 * first incoming item so it can still be shown and selected.
 */
namespace Welnotec.Components
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ServiceModel;
    using System.Collections.Generic;
    using TorveNor.Design;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Utilities.validation.Rules;
    using Decisions.Silverlight.UI.Core;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor;
    using Welnotec.Editors.Attributes;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using TorveNor.ServiceLayer.Services.ContextData;
    using TorveNor.Design.Flow.Service.Execution;
    using TorveNor.ServiceLayer;
    using TorveNor.Design.Flow.Mapping;
    using ZalvoVia.Security;

    public class SilverCombo : ListBase<object>, IDataDependentComponent, IElementLinkProvider
    {
        /// <summary>
        /// Stays null until assigned; the FlowInputData getter substitutes an empty array.
        /// </summary>
        SilverComboInputData[] flowInputData = null;
        string listInputSource;
        string flowOutputDataName;
        string flowId;
        LabelAttributes labelAttributes;
        /// <summary>
        /// Backs KeepSelectedOnSourceChanged, shown in the designer as "Allow Item Outside List".
        /// </summary>
        bool keepSelected = false;

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // A value stored under "DataName" is moved onto SelectedItemDataName after the base
            // read.
            if (stream.ContainsValue("DataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("DataName");
            }
        }

        /// <summary>
        /// Alias for <see cref="ListBase{T}.SelectedItemDataName"/>
        /// If you're a developer, please use SelectedItemDataName instead.
        /// </summary>
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        [PropertyHidden]
        public string DataName
        {
            get { return this.SelectedItemDataName; }
            set { this.SelectedItemDataName = value; }
        }


        /// <summary>
        /// Compares against the enum member's name, so ListInputSource holds names such as "Flow",
        /// "Static" or "DataName".
        /// </summary>
        bool IsFlowListInput { get { return this.ListInputSource == ListInputTypeSource.Flow.ToString(); } }

        [RequiredProperty("You must select a list input source.")]
        [SelectStringEditor("InputTypeList")]
        [WritableValue]
        [PropertyClassification(2, "List Input Source", new string[] { "Input Data" })]
        public string ListInputSource
        {
            get { return listInputSource; }
            // Passes StaticListItems and StaticDefaultItem as extra property names, because
            // StaticListItems is computed from this value.
            set { this.ChangeProperty(ref this.listInputSource, value, "ListInputSource", "StaticListItems", "StaticDefaultItem"); }
        }

        [PropertyHidden]
        public string[] InputTypeList
        {
            get
            {
                return GetListInputSource();
            }
        }

        [PropertyHiddenByValue("ListInputSource", "DataName", false)]
        [WritableValue]
        [PropertyClassification(0, "List Items DataName", new string[] { "Input Data" })]
        public override string InputDataName
        {
            get { return base.InputDataName; }
            set
            {
                base.InputDataName = value;
            }
        }

        [PropertyClassification(3, "List Items", new string[] { "Input Data" })]
        [WritableValue]
        [PropertyHiddenByValue("ListInputSource", "Static", false)]
        public override string[] Items
        {
            get
            {
                return base.Items;
            }
            set
            {
                base.Items = value;
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("ShowDisplayMember", false)]
        [PropertyHiddenByValue("ListInputSource", "Static", true)]
        [PropertyClassification(1, "Display Field", new string[] { "Input Data" })]
        [SelectStringEditor("Fields")]
        public override string DisplayField
        {
            get { return base.DisplayField; }
            set
            {
                base.DisplayField = value;
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        [PropertyClassification(2, "Flow Output DataName", new string[] { "Input Data" })]
        public string FlowOutputDataName
        {
            get { return this.flowOutputDataName; }
            set { this.ChangeProperty(ref this.flowOutputDataName, value, "FlowOutputDataName"); }
        }

        [ElementRegistrationPickerEditor(ElementType.Flow)]
        [WritableValue]
        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        [PropertyClassification(3, "Flow ID", new string[] { "Input Data" })]
        public string FlowId
        {
            get { return this.flowId; }
            set { this.ChangeProperty(ref this.flowId, value, "FlowId"); }
        }

        [PropertyHidden]
        public override bool StaticListItems
        {
            // Example: ListInputSource "Static" reads true, "Flow" reads false. Setting false does
            // nothing, so this property can only switch the source to Static, never away from it.
            get { return ListInputSource == ListInputTypeSource.Static.ToString(); }
            set { if (value) this.ListInputSource = ListInputTypeSource.Static.ToString(); }
        }
        
        string[] GetListInputSource()
        {
            List<string> options = new List<string>();
            // When HideStaticListItems is set, Static is left out, so the designer offers only
            // DataName and Flow; otherwise the order is Static, DataName, Flow.
            if (this.HideStaticListItems)
            {
                options.Add(ListInputTypeSource.DataName.ToString());
                options.Add(ListInputTypeSource.Flow.ToString());
            }
            else
            {
                options.Add(ListInputTypeSource.Static.ToString());
                options.Add(ListInputTypeSource.DataName.ToString());
                options.Add(ListInputTypeSource.Flow.ToString());
            }

            return options.ToArray();
        }

        [ArrayTypeEditor(true, true, false, true)]
        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        [PropertyClassification(4, "Flow Input Data", new string[] { "Input Data" })]
        [WritableValue]
        public SilverComboInputData[] FlowInputData
        {
            // Never returns null, so callers can enumerate it directly.
            get { return flowInputData ?? new SilverComboInputData[] {  }; }
            set
            {
                this.flowInputData = value;
                this.OnPropertyChanged("FlowInputData");
            }
        }

        [PropertyHidden]
        public override bool SupportsValidationRules { get { return true; } }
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

        [WritableValue]
        [PropertyClassification(10, "Allow Item Outside List", new string[] { "Common", "Behaviour" })]
        public bool KeepSelectedOnSourceChanged { get { return this.keepSelected; } set { this.ChangeProperty(ref this.keepSelected, value, "KeepSelectedOnSourceChanged"); } }

        public ElementUsageData[] GetElementUsages()
        {
            // A null, empty or whitespace FlowId gives null rather than an empty array.
            if (!string.IsNullOrWhiteSpace(this.FlowId))
                return new ElementUsageData[]{
                    new ElementUsageData()
                    {
                        ToEntityId = this.FlowId,
                        Role = "Data Flow"
                    }
                };
            else return null;
        }

        /// <summary>
        /// Assigned from outside; FormDataChanged dereferences it when a flow rerun is triggered.
        /// </summary>
        public DataDependentComponentHelper Data { get; set; }

        /// <summary>
        /// Set true by FormDataChanged just before it reruns the flow; nothing in this class sets
        /// it back to false.
        /// </summary>
        bool runFormDataChanged = false;
        public bool RunFormDataChanged { get { return this.runFormDataChanged; } set { this.runFormDataChanged = value; } }

        public override void ConsumeData(IDictionary<string, object> data)
        {
            // The base consumes the data first. The flow then receives two separate copies of the
            // incoming dictionary as both current and permanent form data, with empty search text.
            base.ConsumeData(data);

            if(this.IsFlowListInput) PerformFlowSearch(string.Empty,new Dictionary<string,object>(data), new Dictionary<string, object>(data));
        }

        public object FormDataChangedParameter { get; set; }

        public void FormDataChanged(string[] dataPaths)
        {

            // Only FormControl mappings whose form data name appears among the changed paths trigger a
            // rerun, and at most once per call thanks to the break.
            dataPaths = dataPaths ?? new string[] { };

            // Outside flow mode, data changes are ignored here.
            if (this.IsFlowListInput)
            {
                foreach(var input in this.FlowInputData ?? new SilverComboInputData[]{ })
                {
                     if(input.SourceType == SilverComboInputDataType.FormControl)
                     {
                         if(dataPaths.Contains(input.FormDataName))
                         {
                             this.RunFormDataChanged = true;
                             // Uses the helper's current and permanent form data instead of the
                             // changed paths themselves.
                             PerformFlowSearch(string.Empty, this.Data.CurrentFormData, this.Data.FormData);
                             break;
                         }
                     }
                }


            }
        }

        /// <summary>
        /// Conducts a flow call and sets the items source to the result if the flow returns properly.
        /// </summary>
        /// <param name="text">The text input in the input textbox component, or an empty string if the panel does not appear in one.</param>
        /// <param name="CurrentFormData">The current form data.</param>
        /// <param name="FormData">The current permanent form data.</param>
        public void PerformFlowSearch(string text, Dictionary<string,object> CurrentFormData, Dictionary<string,object> FormData)
        {
            // Any exception from creating the client, building the inputs or running the flow is
            // caught here and falls through to the branch that clears the items.
            Exception e = null;
            FlowCompletedInstruction result = null;
            Dictionary<string,object> formData = FormData;
            try
            {
                FlowExecutionServiceClient client = new FlowExecutionServiceClient();

                // Each FlowInputData entry becomes a DataPair named by its InputName. GetValue
                // resolves its value from the current data, the permanent data and the search
                // text.
                DataPair[] pairs = new List<DataPair>(from s in this.FlowInputData ?? new SilverComboInputData[]{ }
                                                      select new DataPair()
                                                      {
                                                          Name = s.InputName,
                                                          OutputValue = s.GetValue(CurrentFormData, formData, text)
                                                      }).ToArray();

                // Runs synchronously with the current user's context against the configured
                // FlowId.
                result = client.RunSyncFlowWithData(ContextHolder.GetCurrentUserContext(), this.FlowId, pairs);
            }
            catch (Exception ex) {
                e = ex;
            }

            // Only the first result entry is used. If its OutputValue is not an IEnumerable, the
            // as-cast hands null to EvaluateDataSource.
            if (result != null && result.ResultData != null && result.ResultData.Count() > 0)
            {
                this.SetItemsSource(EvaluateDataSource(result.ResultData[0].OutputValue as System.Collections.IEnumerable));
            }
            else
            {
                // A null result, null ResultData, an empty result or a caught exception all end
                // here and clear the items.
                this.SetItemsSource(null);
            }

            // Recorded after the items source is replaced, so it holds ControlData as it is after
            // the update.
            this.FormDataChangedParameter = this.ControlData;
        }

        public override void SetSelectedItems(System.Tuple<string, object>[] items)
        {
            // A null or empty array clears the selection instead.
            if (items != null && items.Length > 0)
            {
                var currentItemSource = TypedContent.ItemsSource;
                if (currentItemSource != null)
                {
                    // For each incoming item in order, the current source is scanned for a tuple
                    // with the same Item1. The first match selects the source's own tuple and
                    // returns. Example: incoming ("B", x) against source [("A", a), ("B", y)]
                    // selects ("B", y).
                    foreach (var item in items ?? new Tuple<string, object>[] { })
                    {
                        foreach (var i in currentItemSource)
                        {
                            if (item.Item1 == i.Item1)
                            {
                                TypedContent.SelectedItem = i;
                                return;
                            }
                        }
                    }
                }

                // Reached when nothing matched or there was no source. Only the first incoming
                // item is added, to a copy of the current source or to a new empty list; any
                // others are dropped.
                var firstInList = items.First();
                var foundItems = new List<Tuple<string, object>>(currentItemSource ?? new List<Tuple<string, object>>());
                foundItems.Add(firstInList);
                // Assigns a new list rather than changing the existing source.
                TypedContent.ItemsSource = foundItems.ToList();
                // Shows Item1 so the appended tuple displays its key.
                if (TypedContent.DisplayMemberPath != "Item1")
                    TypedContent.DisplayMemberPath = "Item1";
                TypedContent.SelectedItem = firstInList;
            
            }
            else
                TypedContent.SelectedItem = null;
        }
    }
}

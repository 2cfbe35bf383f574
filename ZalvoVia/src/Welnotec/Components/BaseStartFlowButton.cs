/*
 * Base for form buttons that work out which flow to start. FlowType picks where the flow id comes
 * from: GetFromData reads it from the form data entry named by DataName, RunSame reads the entry
 * "CurrentFlowID", and any other type leaves the configured FlowID as it is. ConsumeData applies
 * that choice and stores the resulting id in ConsumeDataReturnValue. InputData declares the
 * DataName input only in GetFromData mode, and GetElementUsages reports FlowID as a linked flow.
 */
using System;
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Design;
using TorveNor.Design.Flow.Mapping;
using Welnotec.Editors.Attributes;



namespace Welnotec.Components
{
    public abstract class BaseStartFlowButton<T> : ContentBase<T>, ISilverFormDataConsumer, IDataConsumer, IElementLinkProvider
    {
        #region Properties

        [PropertyClassification(1, "Select Flow", "Flow Data")]
        [PropertyHiddenByValue("FlowType", StartFlowType.Pick, false)]
        [ElementRegistrationPickerEditor(new ElementType[] { ElementType.Flow })]
        [WritableValue]
        public string FlowID { get; set; }

        [PropertyClassification(0, "Flow Type", "Flow Data")]
        [WritableValue]
        public StartFlowType FlowType
        {
            get { return flowType; }
            set { flowType = value;  OnPropertyChanged("FlowType");  }
        }

        /// <summary>
        /// New buttons start in RunSame mode, so they target the current flow until the type is
        /// changed.
        /// </summary>
        StartFlowType flowType = StartFlowType.RunSame;

        [PropertyHiddenByValue("FlowType", StartFlowType.GetFromData, false)]
        [WritableValue]
        [PropertyClassification(1, "Data Name", "Flow Data")]
        public string DataName
        {
            get { return dataName; }
            set { dataName = value; OnPropertyChanged("DataName"); }
        }


        string dataName;

        /// <summary>
        /// If the flow set in flow ID property is a window flow, choose whether to simply go there or to create a new window.
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Reuse window", "Flow Data")]
        public bool RunInSameWindow
        {
            get { return runInSameWindow; }
            set { runInSameWindow = value; OnPropertyChanged("RunInSameWindow"); }
        }


        /// <summary>
        /// If basic window and reuseWindow flags are set, and current window is modal, whether to close the current or replace it.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Close current window", "Flow Data")]
        [PropertyHiddenByValue("RunInSameWindow", true, true)]
        public bool CloseExistingWindow
        {
            get; set;
        }

        #endregion

        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            // A FlowID that is null, empty or whitespace reports no usages, and the method returns
            // null rather than an empty array.
            if (!string.IsNullOrWhiteSpace(FlowID))
                return new TorveNor.Design.ElementUsageData[] { new TorveNor.Design.ElementUsageData() { ToEntityId = this.FlowID, Role = "Linked Flow" } };

            return null;
        }

        public object ConsumeDataReturnValue { get; set; }


        bool runInSameWindow;

        public void ConsumeData(IDictionary<string, object> data)
        {
            
            object temp;

            // FlowID changes only when the key exists and its value is non-null; otherwise it
            // keeps its earlier value. A non-string value makes the cast throw
            // InvalidCastException.
            if (FlowType == StartFlowType.GetFromData && data.ContainsKey(DataName))
            {
                temp = data[DataName];

                if (temp != null)
                {
                    FlowID = (string)temp;
                }
                    
            }

            // FlowType holds one value, so at most one of these two branches runs per call.
            if (FlowType == StartFlowType.RunSame && data.ContainsKey("CurrentFlowID"))
            {
                temp = data["CurrentFlowID"];

                if (temp != null)
                {
                    FlowID = (string)temp;
                }

            }
            // The result is FlowID after any update. For example, in RunSame with CurrentFlowID
            // "A" it becomes "A", and in any other mode with no matching data it is the configured
            // FlowID.
            ConsumeDataReturnValue = FlowID;
        }

        public DataDescription[] InputData
        {
            get
            {
                // Any other mode, or a null or empty DataName, yields null, so the button declares
                // no inputs.
                if (!string.IsNullOrEmpty(DataName) && FlowType == StartFlowType.GetFromData)
                    return new DataDescription[] { new DataDescription((DecisionsNativeType)typeof(string), dataName, false, false, true) };


                return null;
            }

        }
    }
}

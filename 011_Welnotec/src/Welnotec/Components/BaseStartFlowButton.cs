/*
 * Base for form buttons that start a flow, holding which flow to run and how its window is
 * handled. FlowType picks where FlowID comes from: set in the designer, taken from the current
 * flow, or read from form data under DataName. ConsumeData applies that choice when form data
 * arrives. InputData declares the string input the form must supply in the data-driven mode.
 * GetElementUsages reports the chosen flow as a linked element.
 */
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Silverlight;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Welnotec.Components
{
    /// <summary>
    /// Ways a button chooses its flow. Only RunSame and GetFromData change FlowID at run time in
    /// ConsumeData; the other two keep the configured value.
    /// </summary>
    public enum StartFlowType
    {
        RunSame,
        CallSubflow,
        GetFromData,
        Pick
    }

    public abstract class BaseStartFlowButton<T> : ContentBase<T>, ISilverFormDataConsumer, IElementLinkProvider
    {
        private StartFlowType flowType = StartFlowType.RunSame;
        private string dataName;
        private bool runInSameWindow;
        private string flowID;
        private bool closeExistingWindow;

        /// <summary>
        /// Designer visibility of the flow picker is tied to FlowType being Pick.
        /// </summary>
        [PropertyClassification(1, "Select Flow", "Flow Data")]
        [WritableValueAttribute]
        [ElementRegistrationPickerEditor(ElementType.Flow)]
        [PropertyHiddenByValue("FlowType", StartFlowType.Pick, false)]

        public string FlowID
        {
            get { return flowID; }
            set { flowID = value; }
        }

        [PropertyClassification(0, "Flow Type", "Flow Data")]
        [WritableValue]
        public StartFlowType FlowType
        {
            get { return flowType; }
            set
            {
                flowType = value;
                OnPropertyChanged("FlowType");
            }
        }

        [PropertyClassification(1, "Data Name", "Flow Data")]
        [WritableValue]
        [PropertyHiddenByValue("FlowType", StartFlowType.GetFromData, false)]
        public string DataName
        {
            get { return dataName; }
            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
            }
        }

        [PropertyClassification(1, "Reuse window", "Flow Data")]
        [WritableValue]
        public bool RunInSameWindow
        {
            get { return runInSameWindow; }
            set
            {
                runInSameWindow = value;
                OnPropertyChanged("RunInSameWindow");
            }
        }

        /// <summary>
        /// Unlike FlowType, DataName and RunInSameWindow, this setter and the FlowID setter raise
        /// no property-changed notification.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Close current window", "Flow Data")]
        [PropertyHiddenByValue("RunInSameWindow", true)]
        public bool CloseExistingWindow
        {
            get { return closeExistingWindow; }
            set { closeExistingWindow = value; }
        }
    
        /// <summary>
        /// Returns a one-element usage array pointing at FlowID with the role Linked Flow. When
        /// FlowID is null, empty or whitespace it returns null rather than an empty array, so
        /// callers must check for null.
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
            if (!string.IsNullOrWhiteSpace(this.FlowID))
                return new ElementUsageData[] { 
                    new ElementUsageData()
                    {
                        ToEntityId = this.FlowID,
                        Role = "Linked Flow"
                    }
                };

            return null;
        }

        /// <summary>
        /// A key that is present but holds null leaves FlowID unchanged. A non-null value must
        /// already be a string, because the cast does not convert. Example: RunSame with data
        /// {CurrentFlowID: "f1"} sets FlowID to "f1".
        /// </summary>
        public void ConsumeData(IDictionary<string, object> data)
        {
            if (FlowType == StartFlowType.GetFromData && data.ContainsKey(DataName))
            {
                object val = data[DataName];
                if (val != null)
                {
                    FlowID = (string)val;
                }
            }

            if (FlowType == StartFlowType.RunSame && data.ContainsKey("CurrentFlowID"))
            {
                object val = data["CurrentFlowID"];
                if (val != null)
                {
                    FlowID = (string)val;
                }
            }

        }

        /// <summary>
        /// Declares one required string input named DataName only in GetFromData mode with a
        /// non-empty name, which is the same key ConsumeData reads; otherwise returns null.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                if (!String.IsNullOrEmpty(DataName) && FlowType == StartFlowType.GetFromData)
                    return new DataDescription[] {
                            new DataDescription(typeof(string), dataName, false, false, true)
                        };

                return null;
            }
        }
    }
}

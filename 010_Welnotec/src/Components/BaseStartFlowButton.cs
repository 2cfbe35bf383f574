/*
 * Holds the designer-editable settings of a button that starts a flow: a flow type, a flow ID, a
 * data name and two window options. The setters of FlowType, DataName and RunInSameWindow store
 * the value and then call OnPropertyChanged with the property's own name. FlowID and
 * CloseExistingWindow are auto-properties, so setting them sends no such notification.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Welnotec.Editors.Attributes;
using Welnotec.Editors;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Persistence;
using TorveNor.ServiceLayer.Services.Folders;
using TorveNor.ServiceLayer.Services.ConfigurationStorage.Categories;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Utilities.Logging;

namespace Welnotec.Components 
{
	public abstract class BaseStartFlowButton<T> : ContentBase<T>
	{
		[WritableValue]
		[PropertyClassification(0, "Flow Type", new []{ "Flow Data" })]
		public StartFlowType FlowType
		{
			get { return flowType; }
			set
			{
				flowType = value;
				OnPropertyChanged("FlowType");
			}
		}

		[WritableValue]
		[PropertyClassification(1, "Select Flow", new []{ "Flow Data" })]
		[PropertyHiddenByValue("FlowType", StartFlowType.Pick, false)]
		[ElementRegistrationPickerEditor(ElementType.Flow)]
		public string FlowID { get; set; }

		[WritableValue]
		[PropertyHiddenByValue("FlowType", StartFlowType.GetFromData, false)]
		[PropertyClassification(1, "Data Name", new []{ "Data" })]
		public string DataName{
			get { return dataName; }
			set  {
				dataName = value;
				OnPropertyChanged("DataName");
			  }
		}

		[WritableValue]
		[PropertyClassification(1, "Reuse window", new []{ "Flow Data" })]
		public bool RunInSameWindow
		{
			get { return runInSameWindow; }
			set
			{
				runInSameWindow = value;
				OnPropertyChanged("RunInSameWindow");
			}
		}
        [WritableValue]
        [PropertyClassification(2, "Close current window", new [] { "Flow Data" })]
        [PropertyHiddenByValue("RunInSameWindow", true, true)]
        public bool CloseExistingWindow { get; set; }

		/// <summary>
		/// A newly created button starts with the flow type RunSame until a value is written.
		/// </summary>
		private StartFlowType flowType = StartFlowType.RunSame;

        private string dataName;
		private bool runInSameWindow;
	}
}

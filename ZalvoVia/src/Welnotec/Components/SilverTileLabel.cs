/*
 * Shows a label whose text and look come from running a flow. Load, and FormDataChanged when a
 * watched form data path changes, call PerformFlowSearch, which turns each FlowInputData entry
 * into a named DataPair from the form data, runs FlowId through FlowExecutionServiceClient and
 * passes the first result value to DisplayFlowResult. That method copies text, font and alignment
 * from a TileLabel result onto the inherited label settings and leaves entity and text details in
 * FormDataChangedParameter. FormDataChanged reads the Data helper without a null check, so it must
 * be set before a watched path changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welnotec.Editors.Attributes;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.CoreSteps.Metro;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using ZalvoVia.Security;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.ContextData;

namespace Welnotec.Components
{
	/// <summary>
	/// Silver Label dependent on flow that display tile label.
	/// </summary>
	public class SilverTileLabel : SilverTextBlock, IDataDependentComponent, IElementLinkProvider
	{	
		private string flowId;
		/// <summary>
		/// Last TileReturn shown; replaced only when a flow returns a TileReturn.
		/// </summary>
		private TileReturn result;
        /// <summary>
        /// Null until set; the FlowInputData getter hides this by returning an empty array.
        /// </summary>
        private SilverLabelInputData[] flowInputData = null;
		
		/// <summary>
		/// Flow to run to determine the label's text and appearance.
		/// </summary>
		[PropertyClassification(1, "Flow ID", new string[] {"Input Data"})]
		[ElementRegistrationPickerEditor(ElementType.Flow)]
		[WritableValue]
		public string FlowId
		{
			get { return this.flowId; }
			set { this.flowId = value; OnPropertyChanged("FlowId"); }
		}

		[WritableValue]
		[ArrayTypeEditor(true, true, false, true, ArraySortOrder.Persist)]
		[PropertyClassification(2, "Flow Input Data", new string[] { "Input Data" })]
		public SilverLabelInputData[] FlowInputData
		{
			get { return this.flowInputData ?? new SilverLabelInputData[]{}; }
			set { this.flowInputData = value; OnPropertyChanged("FlowInputData"); }
		}

		public ElementUsageData[] GetElementUsages()
		{
			// Reports the chosen flow as a single usage with role "Flow"; with no flow chosen it
			// returns null, not an empty array.
			if (!String.IsNullOrWhiteSpace(this.FlowId))
				return new ElementUsageData[] { new ElementUsageData() { ToEntityId = this.FlowId, Role = "Flow" } };
			else
				return null;
		}

		public void Load()
		{
            // When no Data helper is attached these empty dictionaries are used, so the flow still
            // runs and each input gets null from GetValue.
            Dictionary<String, object> CurrentFormData = new Dictionary<String, object>();
            Dictionary<String, object> FormData = new Dictionary<String, object>();

            if (this.Data != null)
            {
                CurrentFormData = this.Data.CurrentFormData;
                FormData = this.Data.FormData;
            }

            // Runs the flow once at load with whatever form data exists.
            PerformFlowSearch("", CurrentFormData, FormData);
        }

		#region IDataDependentComponent Members

		public void FormDataChanged(string[] dataPaths)
		{
			// The flag is set on every call, whether or not any input matches.
			this.RunFormDataChanged = true;

			// A null path list is treated as empty, so nothing reruns.
			dataPaths = dataPaths ?? new string[] {};
			foreach (SilverLabelInputData input in this.FlowInputData ?? new SilverLabelInputData[]{})
			{
                // An input with a null FormDataName matches only if the path list itself contains
                // null.
                if (dataPaths.Contains(input.FormDataName))
                {
                    // The flow runs at most once per call: the first matching input triggers it
                    // and returns, since each run gathers all inputs anyway.
                    PerformFlowSearch("", this.Data.CurrentFormData, this.Data.FormData);
					return;
				}
			}
		}

        #region IDataDependentComponent Members

		private bool runFormDataChanged;
		public bool RunFormDataChanged
		{
            get { return this.runFormDataChanged; }
            set { this.runFormDataChanged = value; }
		}

		/// <summary>
		/// Receives the dictionary built by DisplayFlowResult.
		/// </summary>
		object formDataChangedParameter;
		public object FormDataChangedParameter
		{
			get { return this.formDataChangedParameter; }
            set { this.formDataChangedParameter = value; }
		}

		private DataDependentComponentHelper _Data;
		public DataDependentComponentHelper Data {
            get { return this._Data; }
            set { this._Data = value; }
        }

        #endregion

        #endregion

        private void PerformFlowSearch(string text, Dictionary<String, object> CurrentFormData, Dictionary<String, object> FormData)
        {
            Exception error = null;
            FlowCompletedInstruction Result = null;
            
            Dictionary<String, object> handleFormData = FormData;
            try
            {
                FlowExecutionServiceClient service = new FlowExecutionServiceClient();

                List<DataPair> inputDataList = new List<DataPair>();
                // Inputs are sent in array order; names come from InputName, so an input with no
                // DataName is sent as "[not set]".
                foreach (SilverLabelInputData input in this.FlowInputData ?? new SilverLabelInputData[] {})
                {
                    inputDataList.Add(new DataPair()
		            {
                        Name = input.InputName,
                        OutputValue = input.GetValue(CurrentFormData, handleFormData, text)
		            });
                }

                // Runs the flow in the current user's context with the collected inputs.
                Result = service.RunSyncFlowWithData(ContextHolder.GetCurrentUserContext(), this.FlowId, inputDataList.ToArray());
            }
            catch (Exception err)
            {
                // Any failure creating the client or running the flow is caught here, and Result
                // stays null so the label is passed null below.
                error = err;
            }

            // Only the first entry of ResultData is displayed; a null result or null ResultData
            // leads to DisplayFlowResult(null), which changes nothing.
            if (Result != null && Result.ResultData != null)
                DisplayFlowResult(Result.ResultData[0].OutputValue);
            else
                DisplayFlowResult(null);
        }

        private void DisplayFlowResult(object obj)
        {
            // Anything that is not a TileReturn, including null, leaves the text, styling and
            // FormDataChangedParameter as they were.
            if (obj is TileReturn)
            {
                this.result = obj as TileReturn;
                Dictionary<String, String> dictionary = new Dictionary<string, string>();
                if (result != null)
                {
                    // EntityId and EntityTypeName are added for every TileReturn; LabelText is
                    // added only for TileLabel details.
                    dictionary.Add("EntityId", this.result.EntityId);
                    dictionary.Add("EntityTypeName", this.result.EntityTypeName);
                }

                // Other kinds of tile details keep the current text and styling but still replace
                // FormDataChangedParameter.
                if (result.TileDetails is TileLabel)
                {
                    TileLabel tileDetails = result.TileDetails as TileLabel;
                    dictionary.Add("LabelText", tileDetails.Text);
                    this.Text = tileDetails.Text;	
					
                    // FontSize is cast to double for the inherited label attributes.
                    this.Attributes.FontSize = (double) tileDetails.FontSize;
                    this.Attributes.FontFamily = tileDetails.FontFamily;
                    this.Attributes.LabelColor = tileDetails.FontColor;

                    // Alignment values outside the three listed cases leave the current alignment
                    // unchanged.
                    switch (tileDetails.VerticalAlign)
                    {
                        case TileVerticalAlign.Bottom:
                            this.LabelVerticalAlignment = LabelVerticalAlignment.Bottom;
                            break;

                        case TileVerticalAlign.Top:
                            this.LabelVerticalAlignment = LabelVerticalAlignment.Top;
                            break;

                        case TileVerticalAlign.Middle:
                            this.LabelVerticalAlignment = LabelVerticalAlignment.Middle;
                            break;
                    }

                    switch (tileDetails.HorizontalAlign)
                    {
                        case TileHorizontalAlign.Left:
                            this.LabelAlignment = LabelAlignment.Left;
                            break;

                        case TileHorizontalAlign.Right:
                            this.LabelAlignment = LabelAlignment.Right;
                            break;

                        case TileHorizontalAlign.Center:
                            this.LabelAlignment = LabelAlignment.Center;
                            break;
                    }
                }
                // Replaced on every TileReturn, so consumers see the latest entity even when the
                // details are not a TileLabel.
                this.FormDataChangedParameter = dictionary;
            }
        }

	}
}

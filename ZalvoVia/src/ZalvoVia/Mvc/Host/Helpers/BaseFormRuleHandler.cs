/*
 * Base for form rule handlers. Run hands off to the subclass's InternalRun and records the outcome
 * in State. It keeps either the returned pairs or the thrown exception for subclasses.
 * GetInputData helps subclasses build one input pair for each declared rule input from the raw
 * form data.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Models;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public abstract class BaseFormRuleHandler : IFormRuleHandler
    {
        /// <summary>
        /// Starts as Waiting and changes only in Run, to Completed or Failed.
        /// </summary>
        private FormRuleHandlerState state = FormRuleHandlerState.Waiting;
        protected DataPair[] result = null;
        protected Exception error = null;

		public abstract FormCustomRuleInput[] Inputs { get; }
		protected abstract DataPair[] InternalRun(IDictionary<string, object> rawData, string flowTrackingId);
		public FormRuleHandlerState State
		{
			get
			{
				return state;
			}
		}
		public void Run(IDictionary<string, object> rawData, string flowTrackingId)
		{
			try
			{
				result = InternalRun(rawData, flowTrackingId);
				state = FormRuleHandlerState.Completed;
			}
			catch (Exception e)
			{
				// The exception is not rethrown. Callers see a failure only through State, and the
				// exception stays in error.
				error = e;
				state = FormRuleHandlerState.Failed;
			}
		}

		/// <summary>
		/// Returns one pair per input, in input order and named by IName. The pair holds only its
		/// name when the key is missing, the configured name is blank, or the input type is none of
		/// the four handled.
		/// </summary>
		protected static DataPair[] GetInputData(IDictionary<string, object> rawData, FormCustomRuleInput[] inputs)
		{
			List<DataPair> result = new List<DataPair>();
			foreach (FormCustomRuleInput i in inputs)
			{
				DataPair pair = null;

				if (i.InputType == FormCustomRuleInputType.Form)
				{
					if (!string.IsNullOrWhiteSpace(i.FormDataName) && rawData.ContainsKey(i.FormDataName))
					{
						pair = new DataPair()
						{
							Name = i.IName,
							OutputValue = rawData[i.FormDataName]
						};
					}
				}
				else if (i.InputType == FormCustomRuleInputType.InputData)
				{
					if (!string.IsNullOrWhiteSpace(i.FormInputName) && rawData.ContainsKey(i.FormInputName))
					{
						pair = new DataPair()
						{
							Name = i.IName,
							OutputValue = rawData[i.FormInputName]
						};
					}
				}
				else if (i.InputType == FormCustomRuleInputType.LastPostbackButton)
				{
					if (rawData.ContainsKey("___postbackButtons"))
					{
						// A value that is not a string array counts as empty and gives an empty
						// string; otherwise the array's last element is used.
						string[] pbButtons = rawData["___postbackButtons"] as string[] ?? new string[0];
						pair = new DataPair()
						{
							Name = i.IName,
							OutputValue = (pbButtons == null || pbButtons.Length == 0) ? string.Empty : pbButtons[pbButtons.Length - 1]
						};
					}
				}
				else if (i.InputType == FormCustomRuleInputType.PostbackButtonsList)
				{
					if (rawData.ContainsKey("___postbackButtons"))
					{
						// A value that is not a string array becomes an empty array, so
						// OutputValue is never null in this branch.
						string[] pbButtons = rawData["___postbackButtons"] as string[] ?? new string[0];
						pair = new DataPair()
						{
							Name = i.IName,
							OutputValue = pbButtons ?? new string[0]
						};
					}
				}

				if (pair == null)
					pair = new DataPair() { Name = i.IName };
				result.Add(pair);
			}
			return result.ToArray();
		}
    }
}

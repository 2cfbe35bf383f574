/*
 * Adds a required runtime flow selection, picked from registered flows, to a configurable button
 * and reports the chosen flow as a "Flow" element usage next to the base usages.
 */
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Welnotec.Components.Page.Components;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page
{
	public class RunReportSettingsFlow : ConfigurableButton
	{
		private string flowId;

		[WritableValue,
		 PropertyClassification(0, "Flow", "Flow Settings"),
		 ElementRegistrationPickerEditor(ElementType.RuntimeFlow),
		 RequiredProperty("Flow Id can not be null")]
		public string FlowId
		{
			get { return flowId; }
			set
			{
				// Unlike the equality-guarded setters, this one raises the change notification on
				// every assignment, even of the same value.
				flowId = value;
				OnPropertyChanged(nameof(FlowId));
			}
		}

		public override TorveNor.Design.ElementUsageData[] GetElementUsages()
		{
			var usages = new List<TorveNor.Design.ElementUsageData>(base.GetElementUsages() ?? new TorveNor.Design.ElementUsageData[0]);

			if (!string.IsNullOrWhiteSpace(FlowId))
				usages.Add(new TorveNor.Design.ElementUsageData
				{
					ToEntityId = FlowId,
					Role = "Flow",
				});

			return usages.ToArray();
		}
	}
}

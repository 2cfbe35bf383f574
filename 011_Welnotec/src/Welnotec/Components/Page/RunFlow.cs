/*
 * A configurable button tied to a required flow id. It appends that flow, with role "Flow", to the
 * element usages returned by its base.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Welnotec.Components.Page.Components;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page
{
	public class RunFlow : ConfigurableButton
	{
		private string flowId;

		[WritableValue]
		[PropertyClassification(0, "Flow", new string[] { "Flow Settings" })]
		[RequiredProperty("Flow Id can not be null")]
		[ElementRegistrationPickerEditor(new ElementType[] { ElementType.Flow })]
		public string FlowId
		{
			get { return this.flowId; }
			// The setter notifies on every assignment, including when the value is unchanged.
			set { this.flowId = value; OnPropertyChanged("FlowId"); }
		}

	    public override ElementUsageData[] GetElementUsages()
	    {
	        // Starting from the base usages, with null treated as empty, keeps every link the base
	        // reports.
	        List<ElementUsageData> datas = new List<ElementUsageData>(base.GetElementUsages() ?? new ElementUsageData[0]);

	        // Blank ids are skipped, so the result can be the base usages alone.
	        if (!String.IsNullOrWhiteSpace(FlowId))
	            datas.Add(new ElementUsageData()
	            {
	                ToEntityId = this.FlowId,
	                Role = "Flow"
	            });
	        return datas.ToArray();
	    }
	}
}

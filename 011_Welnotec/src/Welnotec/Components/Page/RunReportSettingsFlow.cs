/*
 * A configurable button that, like RunFlow, holds a required flow id and appends that flow to the
 * base button's element usages with role "Flow".
 */
using Decisions.Silverlight.UI.Images;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Welnotec.Components.Page.Components;
using Welnotec.Components.Page.PageViewer;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design;

namespace Welnotec.Components.Page
{
	public class RunReportSettingsFlow : ConfigurableButton
	{
		private string flowId;
		[PropertyClassification(0, "Flow", new string[] { "Flow Settings" })]
		[ElementRegistrationPickerEditor(new ElementType[] { ElementType.Flow })]
		[RequiredProperty("Flow Id can not be null")]
		[WritableValue]
		public string FlowId
		{
			get { return this.flowId; }
			// The change notification fires on every set, whether or not the value differs.
			set { this.flowId = value; OnPropertyChanged("FlowId"); }
		}

        public override ElementUsageData[] GetElementUsages()
        {
            // Copying the base array into a list lets the flow entry be appended. A null base
            // result becomes an empty array first.
            List<ElementUsageData> datas = new List<ElementUsageData>(base.GetElementUsages() ?? new ElementUsageData[0]);

            if (!string.IsNullOrWhiteSpace(this.FlowId))
                datas.Add(new ElementUsageData()
                {
                    ToEntityId = this.FlowId,
                    Role = "Flow"
                });
            // A new array is built on each call; for example, two base usages plus a set flow id
            // give three entries.
            return datas.ToArray();
        }
	}
}

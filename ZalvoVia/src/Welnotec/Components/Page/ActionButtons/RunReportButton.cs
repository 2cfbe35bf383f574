/*
 * Stores the design-time settings of an action button that runs a report chosen through an element
 * picker, and reports that report as a dependency. CanChangeReport, false by default, drives the
 * visibility attributes of ReportId and ReportName. HasReportId is computed from the id on every
 * read. GetElementUsages appends a "Report" usage to the base usages when an id is set.
 */
using System.Collections.Generic;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page.ActionButtons
{
	public sealed class RunReportButton : ActionButtonBase
	{
		private string reportId;
		private bool canChangeReport = false;

		[PropertyHiddenByValue(nameof(CanChangeReport), true), WritableValue, PropertyClassification(10, "Report", "Link Information"), ElementRegistrationPickerEditor(ElementType.S1Report)]
		public string ReportId
		{
			get { return reportId; }
			set
			{
				// Unchanged values return early, so re-assigning the same report raises no
				// notification.
				if (reportId == value)
					return;

				reportId = value;
				OnPropertyChanged(nameof(ReportId));
			}
		}

		[WritableValue, PropertyHidden]
		public bool CanChangeReport
		{
			get { return canChangeReport; }
			set
			{
				if (canChangeReport == value)
					return;

				canChangeReport = value;
				OnPropertyChanged(nameof(CanChangeReport));
			}
		}

		[PropertyHiddenByValue(nameof(CanChangeReport), true, true), PropertyHiddenByValue(nameof(HasReportId), true), ReadonlyEditor, PropertyClassification(10, "Report Name", "Link Information")]
		public string ReportName { get; set; }


		[PropertyHidden]
		public bool HasReportId => !string.IsNullOrWhiteSpace(reportId);



		public override TorveNor.Design.ElementUsageData[] GetElementUsages()
		{
			var usages = new List<TorveNor.Design.ElementUsageData>(base.GetElementUsages() ?? new TorveNor.Design.ElementUsageData[0]);

			// A null, empty or whitespace id adds no usage, and the base usages are still
			// returned.
			if (!string.IsNullOrWhiteSpace(ReportId))
				usages.Add(new TorveNor.Design.ElementUsageData
				{
					ToEntityId = ReportId,
					Role = "Report",
				});

			return usages.ToArray();
		}
	}
}

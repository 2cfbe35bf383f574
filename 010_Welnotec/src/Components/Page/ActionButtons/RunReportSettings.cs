/*
 * Holds designer settings for two page buttons. RunReportButton stores the id of a report to run,
 * along with a read-only ReportName and a HasReportId flag that its visibility attributes refer to
 * by name. RunReportSettingsFlow stores the id of a flow chosen with an element picker. Both
 * announce changes through their base classes' OnPropertyChanged.
 */
using System;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components.Page.Components;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class RunReportButton : ActionButtonBase
    {
        private String reportId;
        /// <summary>
        /// Starts false, so a new button reports CanChangeReport as false until it is set.
        /// </summary>
        private bool canChangeReport = false;

        [WritableValue]
        [ElementRegistrationPickerEditor(ElementType.Report)]
        [PropertyClassification(10, "Report", new string[] { "Link Information" })]
        [PropertyHiddenByValue("CanChangeReport", true, false)]
        public string ReportId
        {
            get
            {
                return this.reportId;
            }
            set
            {
                // Assigning the same id again returns early and raises no notification.
                if (this.reportId == value) return;
                this.reportId = value;
                OnPropertyChanged(nameof(ReportId));
            }
        }

        [WritableValue]
        [PropertyHidden]
        public Boolean CanChangeReport
        {
            get { return canChangeReport; }
            set
            {
                // Assigning the current value again returns early and raises no notification.
                if (canChangeReport == value) return;

                canChangeReport = value;
                OnPropertyChanged(nameof(CanChangeReport));
                
            }
        }

        [PropertyClassification(10, "Report Name", new string[] { "Link Information" })]
        [ReadonlyEditor]
        [PropertyHiddenByValue("HasReportId",true,false)]
        [PropertyHiddenByValue("CanChangeReport",true,true)]
        public string ReportName
        { get; set; }

        [PropertyHidden]
        public bool HasReportId
        {
            get
            {
                // An id that is null, empty or only whitespace, such as "  ", counts as no report.
                return !String.IsNullOrWhiteSpace(reportId);
            }
        }
    }
}

namespace Welnotec.Components.Page
{
    public class RunReportSettingsFlow : ConfigurableButton
    {
        private string flowId;

        [ElementRegistrationPickerEditor(ElementType.Flow)]
        [RequiredProperty("Flow Id can not be null")]
        [WritableValue]
        [PropertyClassification(0, "Flow", new string[] { "Flow Settings" })]
        public string FlowId
        {
            get { return flowId; }
            set
            {
                // Unlike ReportId, this notifies on every assignment, even when the value is
                // unchanged.
                flowId = value;
                OnPropertyChanged("FlowId");
            }
        }
    }
}

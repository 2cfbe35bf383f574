/*
 * An action button that links to a report by id and adds that report to the base button's element
 * usages. A CanChangeReport flag and a read-only report name are tied to it through editor
 * attributes. ReportId and CanChangeReport notify only on real changes. ReportName is a plain
 * auto-property, and HasReportId is computed from the id field.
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
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class RunReportButton : ActionButtonBase
    {
        private string reportId;
        [ElementRegistrationPickerEditor(new ElementType[] { ElementType.Report })]
        [WritableValue]
        [PropertyClassification(10, "Report", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("CanChangeReport", true)]
        public string ReportId
        {
            get { return this.reportId; }
            set
            {
                // Equal values return early, so reassigning the same id raises no notification.
                if (this.reportId == value)
                    return;
                this.reportId = value;
                this.OnPropertyChanged("ReportId");
            }
        }

        private bool canChangeReport = false;
        [PropertyHidden]
        [WritableValue]
        public bool CanChangeReport
        {
            get { return this.canChangeReport; }
            set
            {
                if (this.canChangeReport == value)
                    return;
                this.canChangeReport = value;
                this.OnPropertyChanged("CanChangeReport");
            }
        }

        /// <summary>
        /// These attribute strings name CanChangeReport and HasReportId, so renaming either
        /// property means updating the strings too.
        /// </summary>
        [PropertyClassification(10, "Report Name", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("CanChangeReport", true, true)]
        [PropertyHiddenByValue("HasReportId", true)]
        [ReadonlyEditor]
        public string ReportName
        {
            get;
            set;
        }

        [PropertyHidden]
        public bool HasReportId
        {
            // Null, empty and whitespace-only ids all read as false.
            get { return !String.IsNullOrWhiteSpace(this.reportId); }
        }

        public override ElementUsageData[] GetElementUsages()
        {
            List<ElementUsageData> datas = new List<ElementUsageData>();
            // Base usages come first, with a null base result treated as none. The report usage is
            // then appended only if the id is non-blank.
            datas.AddRange(base.GetElementUsages() ?? new ElementUsageData[0]);
            if (!string.IsNullOrWhiteSpace(this.ReportId))
                datas.Add(new ElementUsageData()
                {
                    ToEntityId = this.ReportId,
                    Role = "Report"
                });
            return datas.ToArray();
        }
    }
}

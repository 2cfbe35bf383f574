using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Welnotec.Components.Page.ReportViewer;

namespace Welnotec.Components.Page.ReportViewer
{
    /// <summary>
    /// Defines a new Silverlight part for a Silverlight page to Inherits or used as is
    /// </summary>
    public class EntityScrollerPart : SilverPart
    {
        /// <summary>
        /// Starts empty rather than null, so a part that never had a report picked compares and
        /// saves as an empty string.
        /// </summary>
        string entitiesReportId = string.Empty;

        /// <summary>
        /// Uses the Global report viewer to locate the report. Required. Decisions.Procedures.Entities can be used to get entity reports avail. Use Result first data record ID to supply the Entity ID to show.
        /// </summary>
        /// <value>The report of the GUID</value>
        [WritableValue]
        [PropertyClassification(0, "Entities report", new [] { "Reports" })]
        [PropertyEditor("Welnotec.Components.Page.ReportViewer.ReportPicker, welnotec.components.page, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string EntitiesReportId
        {
            get { return entitiesReportId; }
            set
            {
                // Assigning the value already held returns early, so the designer sees no change
                // notification and the part is not marked dirty.
                if (entitiesReportId == value)
                    return;
                entitiesReportId = value;
                // The string must match the property name exactly or bindings in the designer will
                // not refresh.
                OnPropertyChanged("EntitiesReportId");
            }
        }
    }
}

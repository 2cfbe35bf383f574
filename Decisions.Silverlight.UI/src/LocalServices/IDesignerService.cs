/*
 * Entry points for opening designers and previews by element id, running a flow with a callback
 * for its execution state, presenting portal pages into a ContentControl, reporting surfaces
 * updated at runtime, and browsing tabular data in three input shapes.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using TorveNor.ServiceLayer.Services.ContextData;

using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Dialogs;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Report;
using System.Collections;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface IDesignerService
    {
        void ShowFormDesigner(string formId);
        void ShowFormBackgroundDesigner(string formBackgroundId);
        void ShowPageDesigner(string folderId, string pageId);
        void ShowReportDesigner(string reportId);
        /// <summary>
        /// Report preview takes a folder id and DataPair parameters, which may be left empty.
        /// </summary>
        void ShowReportPreview(string folderId, string reportId, params DataPair[] parameters);
        void ShowFlowDesigner(string flowId);
        /// <summary>
        /// Unlike the Show methods, RunFlow hands a FlowExecutionStateInstruction back through its
        /// callback.
        /// </summary>
        void RunFlow(string flowId, Action<FlowExecutionStateInstruction> callback);
        void ShowRuleDesigner(string ruleId);
        void ShowFormPreview(string formId);
        /// <summary>
        /// Form and page previews also accept raw byte data with a registration id and window
        /// title, instead of an id alone.
        /// </summary>
        void ShowFormPreview(byte[] formData, string registrationId, string windowTitle);
        void ShowPagePreview(byte[] pageData, string registrationId, string windowTitle);

        void PresentPage(ContentControl holder, string folderId, SilverlightPortalPage page, params DataPair[] parameters);
        /// <summary>
        /// The second overload adds a sendNotification flag; parameters may be left empty.
        /// </summary>
        void PresentPage(ContentControl holder, string folderId, SilverlightPortalPage page, bool sendNotification, params DataPair[] parameters);

        /// <summary>
        /// Two overloads, one for an ISilverSurface and one for any UIElement.
        /// </summary>
        void SurfaceUpdatedAtRuntime(ISilverSurface surface);
        void SurfaceUpdatedAtRuntime(UIElement element);

        /// <summary>
        /// Data can be browsed from column objects and grouped rows, from view report results, or
        /// from report columns and rows with groups, sorts and subtotals.
        /// </summary>
        void BrowseData(object[] columns, IEnumerable data, string[] groupBy, string title);
        void BrowseData(ViewReportResultData viewResultData, string title);
        void BrowseData(string title, ReportColumnInfo[] columns, IEnumerable<ReportRow> rows, string[] groups, string[] sorts, SubCalcFieldDefinition[] subTotals);
       
        void ShowPageData(ContentControl pageHolder, string folderId, string pageId);
    }
}

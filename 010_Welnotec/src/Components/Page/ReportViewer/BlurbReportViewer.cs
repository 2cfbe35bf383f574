/*
 * A ReportViewerPart subclass with no members of its own, so all its settings, behaviour and
 * storage come from the base report viewer part.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.Components;
using Decisions.Silverlight.UI.Editors.TextEditors;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.UITypeEditors;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Drawing;
using System.Web;

namespace Welnotec.Components.Page.ReportViewer
{
    public class BlurbReportViewer : ReportViewerPart
    {
    }
}

/*
 * Declares a report viewer part with no behavior of its own; its parameterless constructor only
 * calls the ReportViewerPart base constructor.
 */
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page.ReportViewer
{
    public class TextOutputReportViewer : ReportViewerPart
    {
        public TextOutputReportViewer()
            : base()
        {
        }
    }
}

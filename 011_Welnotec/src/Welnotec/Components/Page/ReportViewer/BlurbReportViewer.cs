/*
 * A ReportViewerPart subclass with only an empty parameterless constructor and no other members,
 * so it behaves as its base.
 */
using TorveNor;
using TorveNor.Design.Page;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.ReportViewer
{

    public class BlurbReportViewer : ReportViewerPart
    {
        public BlurbReportViewer()
        {

        }
    }
}

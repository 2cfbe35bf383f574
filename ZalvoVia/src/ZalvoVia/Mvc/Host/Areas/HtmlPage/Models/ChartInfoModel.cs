/*
 * Declares an empty chart info model with no members.
 */
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Utilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ChartInfoModel
    {
    }
}

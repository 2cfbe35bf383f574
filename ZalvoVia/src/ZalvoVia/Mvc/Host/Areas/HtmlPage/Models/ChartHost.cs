using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TorveNor.Design.Report;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>The kinds of chart the portal draws, each with its name as shown ("Simple Bar Chart").</summary>
    public static class ChartHost
    {
        public static readonly IDictionary<ChartType, string> KnownCharts = Enum.GetNames(typeof(ChartType))
            .GroupBy(n => (ChartType)Enum.Parse(typeof(ChartType), n)).ToDictionary(g => g.Key, g => Regex.Replace(g.First(), "(?<=[a-z])(?=[A-Z])", " "));
    }
}

/*
 * A content step whose constructor builds a column tree node model for the given report context,
 * and whose Submit override acts only when the inherited IsValid flag is set.
 */
using System;
using ZalvoVia.Mvc.Host;
using TorveNor.Design.Report;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public class QuickAddColumnStep : ContentStepBase
    {
        

        public QuickAddColumnStep(String reportContextId, Action<String, Boolean> addColumnHandler)
        {
            IHtmlNodeModel folder = new QuickAddColumnsNodeModel(reportContextId);

        }

        public override void Submit(String button)
        {
            try
            {
                // IsValid is a plain flag on ContentStepBase that starts false and changes only
                // when some caller sets it.
                if (IsValid)
                {
    
                }

            }
            finally
            {
            }
        }

    }
}

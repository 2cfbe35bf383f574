/*
 * Serves a profiler page and the JSON it loads for one profile session, fetched by ID through
 * ProfileSessionServiceClient under the current user's context. Index takes the earliest and
 * latest processor sample times and hands them to the view as JavaScript-style date lists. GetData
 * widens the requested range, saves it in Session and returns CPU and grid data. GetChildResults
 * reads that saved range, so GetData must run earlier in the same session.
 */
using CpuChartGUI.Models;
using ZalvoVia.Mvc.Host.Areas.Profiler.Models;
using ZalvoVia.Security;
using TorveNor.Utilities.Profiler;
using TorveNor.Utilities.Profiler.Control;
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace ZalvoVia.Mvc.Host.Areas.Profiler.Controllers
{
    public class ProfileController : Controller
    {
        public ActionResult Index()
        {
            string profileSessionId = this.Request["profileSessionID"];
            ProfileSessionServiceClient client = new ProfileSessionServiceClient();
            ProfileSession profileSession = client.GetProfileSessionData(ContextHolder.GetCurrentUserContext(),
                 profileSessionId);
            // A session with no processor samples falls back to the current time.
            bool hasSamples = profileSession.Processor != null && profileSession.Processor.Any();
            // With no samples, both bounds fall back to the current time, so the range is empty
            // rather than failing on Max or Min.
            DateTime endTimeMax = hasSamples ? profileSession.Processor.Max(a => a.When) : DateTime.Now;
            DateTime endTimeMin = hasSamples ? profileSession.Processor.Min(a => a.When) : endTimeMax;

            // The text round trip keeps only whole seconds, and because the string carries no
            // offset, the parse uses the local one.
            DateTimeOffset starttime = DateTimeOffset.Parse(endTimeMin.ToString());
            DateTimeOffset endtime = DateTimeOffset.Parse(endTimeMax.ToString());

            DateTimeOffset bstarttime = DateTimeOffset.Parse(endTimeMin.ToString());
            DateTimeOffset bendtime = DateTimeOffset.Parse(endTimeMax.ToString());

            ViewBag.start = helpers.ToJsDateTime(starttime);
            ViewBag.end = helpers.ToJsDateTime(endtime);
            ViewBag.bstart = helpers.ToJsDateTime(bstarttime);
            ViewBag.bend = helpers.ToJsDateTime(bendtime);
            ViewBag.ProfileSesionID = profileSessionId;
            ViewBag.Title = string.Format("{0}", profileSession.Name);
            return View();
        }

        public JsonResult GetData(string startdate, string enddate, string profileSessionID)
        { 
            DateTimeOffset start = DateTimeOffset.Parse(startdate);
            DateTimeOffset end = DateTimeOffset.Parse(enddate);
            ProfileSessionServiceClient client = new ProfileSessionServiceClient();
            ProfileSession ps = client.GetProfileSessionData(ContextHolder.GetCurrentUserContext(),
                profileSessionID);
            ProcessorChartHelper chartHelper = new ProcessorChartHelper(ps);
            dynamic model = new ProcessorModel();

            // Pads ten seconds on each side, so 12:00:00 to 12:05:00 becomes 11:59:50 to 12:05:10.
            start = start.Subtract(TimeSpan.FromSeconds(10));
            end = end.AddSeconds(10);

            // GetChildResults reuses this padded range instead of taking dates in its own request.
            Session.Add("start", start);
            Session.Add("end", end);
            // The helper's JSON text is turned back into an object so that Json emits a nested
            // structure rather than a quoted string.
            model.CpuData = new JavaScriptSerializer().Deserialize(chartHelper.GetCpuValuesAsJson(start, end), typeof(object)); 
            model.GridData = new JavaScriptSerializer().Deserialize(chartHelper.GetParentResults(start, end), typeof(object));
            // The round-trip "o" format keeps the offset for the client.
            model.Min = start.ToString("o");
            model.Max = end.ToString("o");
            model.DisplayFormat = ProcessorChartHelper.DateTimeDisplayFormat(start, end);
            return Json(model, JsonRequestBehavior.DenyGet);
        }

        public JsonResult GetChildResults(string parentId, string profileSessionID)
        {
            ProfileSessionServiceClient client = new ProfileSessionServiceClient();
            ProfileSession ps = client.GetProfileSessionData(ContextHolder.GetCurrentUserContext(),
                profileSessionID);
            ProcessorChartHelper chartHelper = new ProcessorChartHelper(ps);
            // If GetData has not stored these keys in this session, the lookup yields null and the
            // unboxing cast throws.
            DateTimeOffset begin = ((DateTimeOffset)Session["start"]);
            DateTimeOffset finish = ((DateTimeOffset)Session["end"]);

            string data = chartHelper.GetChildResults(parentId, begin, finish);
             
            object results = new JavaScriptSerializer().Deserialize(data, typeof(object));
             
            return Json(results, JsonRequestBehavior.DenyGet); 
        }
    }

   
}


namespace CpuChartGUI.Models
{
    /// <summary>
    /// An helper that helps with dates
    /// </summary>
    public static class helpers
    {
        /// <summary>
        /// Extension method for DateTimeOffset to convert to Js
        /// </summary>
        public static string ToJsDateTime(this DateTimeOffset datetime)
        {
            // The month is lowered by one to match JavaScript's zero-based Date months, so March 5
            // at 14:07:09 gives Y,2,5,14,7,9.
            return string.Format("{0},{1},{2},{3},{4},{5}",
                datetime.Year, datetime.Month - 1, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }
    }
}

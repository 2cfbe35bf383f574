/*
 * Turns a ProfileSession's processor samples and profile-result tree into array-literal text for
 * charts and grids. Every method keeps only entries whose When lies inside the inclusive start–end
 * window. Top-level results, those with an empty ParentId, and the direct children of a given id
 * are each written as one row. For each row, CalculateChildTimes walks the descendants recursively
 * to sum leaf times and count leaves. Strings in the output are wrapped in single quotes, except
 * names, which use escaped double quotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TorveNor.Utilities.Profiler;

namespace ZalvoVia.Mvc.Host.Areas.Profiler.Models {
    public class ProcessorChartHelper {

        private ProfileSession ProfileSession;

        public ProcessorChartHelper(ProfileSession profileSession) {
            ProfileSession = profileSession;
        }

        /// <summary>
        /// Builds [['when',value],...], where `when` uses the current culture's DateTime text and
        /// the value uses the invariant culture, so 12.5 is always written "12.5". A null Processor
        /// list yields "[]". Each DateTime is converted implicitly to DateTimeOffset for the window
        /// comparison.
        /// </summary>
        public string GetCpuValuesAsJson(DateTimeOffset startDateTime, DateTimeOffset endDateTime) {

            StringBuilder json = new StringBuilder();
            bool first = true;

            json.Append("[");

            foreach (ProcessorUsage element in ProfileSession.Processor ?? new List<ProcessorUsage>()) {
                DateTime when = element.When;
                if (startDateTime <= when && when <= endDateTime) {
                    double value = element.Value;

                    // Puts a comma before every entry except the first one written.
                    if (!first) json.Append(","); else first = false;

                    json.Append("[");
                    json.Append("'");
                    json.Append(element.When);
                    json.Append("',");
                    json.Append(value.ToString(CultureInfo.InvariantCulture));
                    json.Append("]");
                }
            }

            json.Append("]");

            return json.ToString();

        }

        /// <summary>
        /// Returns the Chart contents as json string.
        /// </summary>
        public string GetParentResults(DateTimeOffset startDateTime, DateTimeOffset endDateTime) {

            ProfileResult[] context = ProfileSession.Results;

            StringBuilder json = new StringBuilder();

            bool first = true;

            json.Append("[");

            // expectedTime collects the parent's own in-window milliseconds. A parent with no
            // sample in the window is skipped before any comma is written, so skipped parents
            // leave no gap in the output.
            foreach (ProfileResult currElement in ProfileSession.Results) {

                if (string.IsNullOrEmpty(currElement.ParentId)) {

                    double expectedTime = 0;
                    double actMilliseconds = 0;
                    int processcount = 0;
                    bool hasChild = false;

                    bool hasValue = false;

                    foreach (var element in currElement.Times) {
                        var when = element.When;
                        if (startDateTime <= when && when <= endDateTime) {
                            expectedTime += element.Milliseconds;
                            hasValue = true;
                        }
                    }

                    if (!hasValue) continue;

                    var id = currElement.Id;
                    var name = currElement.ProfileName;
                    var profilerType = currElement.Type;

                    if (!first) {
                        json.Append(",");
                    } else {
                        first = false;
                    }

                    // After this call, actMilliseconds holds the in-window total of all leaf
                    // descendants, or the parent's own time if it has no children. hasChild shows
                    // whether any child exists, and processcount counts the leaves. For example,
                    // children A (5+3 ms) and B, whose only child C has 2 ms, give 10 ms, hasChild
                    // true and a count of 2 (A and C).
                    CalculateChildTimes(id, context, currElement, ref actMilliseconds, ref hasChild, ref processcount, startDateTime, endDateTime);

                    // Each row is [id, name, type, leaf ms, hasChild 0/1, leaf count, own ms], and
                    // every field is a quoted string.
                    json.Append("[");
                    json.Append("'");
                    json.Append(id);
                    json.Append("',\"");
                    json.Append(EscapeQuotedText(name));
                    json.Append("\",'");
                    json.Append(profilerType);
                    json.Append("',");

                    json.Append("'");
                    // Formats to three decimals and turns a comma decimal separator into a dot;
                    // for example, 12.3456 becomes "12.346" in any culture.
                    json.Append(string.Format("{0:0.000}", actMilliseconds).Replace(",", "."));
                    json.Append("','");
                    json.Append(hasChild ? 1 : 0);
                    json.Append("','");
                    json.Append(processcount);
                    json.Append("','");
                    json.Append(string.Format("{0:0.000}", expectedTime).Replace(",", "."));
                    json.Append("']");
                }
            }

            json.Append("]");

            return json.ToString();

        }

        public string GetChildResults(string parentId, DateTimeOffset startDateTime, DateTimeOffset endDateTime) {

            // Matches children with ==, so a null parentId selects results whose ParentId is null,
            // but not results whose ParentId is empty.
            IEnumerable<ProfileResult> resultArray = ProfileSession.Results.Where(p => p.ParentId == parentId);

            StringBuilder json = new StringBuilder();

            bool first = true;

            json.Append("[");

            foreach (ProfileResult currElement in resultArray) {

                double expectedTime = 0;
                double actMilliseconds = 0;
                int processcount = 0;
                bool hasChild = false;

                bool hasValue = false;

                foreach (ProfileTime element in currElement.Times) {
                    DateTime when = element.When;
                    if (startDateTime <= when && when <= endDateTime) {
                        expectedTime += element.Milliseconds;
                        hasValue = true;
                    }
                }

                if (!hasValue) continue;

                string id = currElement.Id;
                string name = currElement.ProfileName;
                ProfilerType profilerType = currElement.Type;

                CalculateChildTimes(id, ProfileSession.Results, currElement, ref actMilliseconds, ref hasChild, ref processcount, startDateTime, endDateTime);

                if (!first) json.Append(","); else first = false;

                json.Append("['");
                json.Append(id);
                json.Append("',\"");
                json.Append(EscapeQuotedText(name));
                json.Append("\",'");
                json.Append(profilerType);
                json.Append("','");
                json.Append(string.Format("{0:0.000}", actMilliseconds).Replace(",", "."));
                json.Append("','");
                json.Append(hasChild ? 1 : 0);
                json.Append("','");
                json.Append(processcount);
                json.Append("','");
                json.Append(string.Format("{0:0.000}", expectedTime).Replace(",", "."));

                json.Append("']");
            }

            json.Append("]");

            return json.ToString();

        }

        /// <summary>
        /// Picks a strftime-style pattern from the width of the range: under 5 minutes shows
        /// seconds, under 5 days shows minutes, under 60 days shows the day, and under 360 days
        /// shows the month; anything longer shows only the year. For example, 3 days gives
        /// "%y-%m-%d.%H:%M", and a negative range falls into the seconds case.
        /// </summary>
        public static string DateTimeDisplayFormat(DateTimeOffset start, DateTimeOffset end) {

            var diff = end.Subtract(start);

            if (diff.TotalMinutes < 5) return "%y-%m-%d.%H:%M:%S";
            if (diff.TotalDays < 5) return "%y-%m-%d.%H:%M";
            if (diff.TotalDays < 60) return "%y-%b-%d";
            if (diff.TotalDays < 360) return "%Y-%b";

            return "%Y";
        }

        /// <summary>
        /// Cuts text longer than maxlength and adds "..."; for example, ("abcdef", 3) gives
        /// "abc...". Null, empty or short text is returned unchanged.
        /// </summary>
        private static string ToShortText(string text, int maxlength) {
            if (!string.IsNullOrEmpty(text)) {
                if (text.Length > maxlength) {
                    return string.Format("{0}...", text.Substring(0, maxlength));
                }
            }

            return text;
        }

        private static string EscapeQuotedText(string text) {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again. For example, a"b\ becomes a\"b\\, and null stays null.
            return text == null ? text : text.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// The caller's accumulator arrives as expectedTime. Only leaves add their in-window times,
        /// so inner nodes contribute nothing of their own. The ref flags and count are shared
        /// across the whole recursion, a null context counts as empty, and children with an empty
        /// Id are ignored.
        /// </summary>
        private void CalculateChildTimes(string id, ProfileResult[] context, ProfileResult currelement, ref double expectedTime, ref bool hasChild, ref int processcount, DateTimeOffset start, DateTimeOffset end) {

            bool hasActChild = false;

            var childElements = (context ?? new ProfileResult[0]).Where(p => !string.IsNullOrEmpty(p.Id) && p.ParentId == id).ToList();

            foreach (ProfileResult childElement in childElements) {

                hasActChild = true;

                if (!hasChild) hasChild = true;

                CalculateChildTimes(childElement.Id, context, childElement, ref expectedTime, ref hasChild, ref processcount, start, end);
            }

            // A node with no children counts as one leaf, and its in-window times are added to the
            // running total.
            if (!hasActChild) {
                processcount++;

                foreach (ProfileTime element in currelement.Times) {
                    var when = element.When;
                    if (start <= when && when <= end) {
                        expectedTime += element.Milliseconds;
                    }
                }
            }
        }
    }
}

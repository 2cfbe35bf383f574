/*
 * Carries the attribute dictionaries and values that a time picker view needs, as a plain data
 * object with no behavior of its own.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class TimePickerModel
    {
        //Attribs
        public IDictionary<string, object> MainDivAttrbs { get; set; }
        /// <summary>
        /// Like the other dictionaries here, this one starts null because nothing initializes it.
        /// </summary>
        public IDictionary<string, object> ErrorParentDivAttrbs { get; set; }
        public IDictionary<string, object> ErrorTextSpanAttribs { get; set; }
        public IDictionary<string, object> TimePickerParentDIvAttribs { get; set; }
        public IDictionary<string, object> ImageParentDivAttribs { get; set; }
        public IDictionary<string, object> ImageSpanAttribs { get; set; }
        public IDictionary<string, object> InputAttribs { get; set; }

        //Values
        public string InstanceId { get; set; }
        public string TimeFormat { get; set; }
        public string TimeValue { get; set; }
        public string DataName { get; set; }
        /// <summary>
        /// Defaults to TimeSpan.Zero and is not derived from TimeValue or TimeFormat, so callers
        /// must set both.
        /// </summary>
        public TimeSpan Time { get; set; }



    }
}

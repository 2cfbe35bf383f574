/*
 * Gathers the attribute dictionaries for a date picker's nested elements and its formatted values;
 * it is a plain data carrier filled in by its caller.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class DatePickerModel
    {
        //Attribs
        public IDictionary<string, object> MainDivAttrbs { get; set; }
        /// <summary>
        /// No constructor initializes these dictionaries, so each one stays null until it is
        /// assigned.
        /// </summary>
        public IDictionary<string, object> FieldValueDivAttrbs { get; set; }
        public IDictionary<string, object> CalenderLoaderDivAttribs { get; set; }
        public IDictionary<string, object> DatePickerDivAttribs { get; set; }
        public IDictionary<string, object> DatePickerActionDivAttribs { get; set; }
        public IDictionary<string, object> DatePickerImageDivAttribs { get; set; }
        public IDictionary<string, object> DatePickerInputParentDivAttribs { get; set; }
        public IDictionary<string, object> DatePickerInputAttribs { get; set; }

        //Values
        public string InstanceId { get; set; }
        public string DateFormat { get; set; }
        public string DateValueForMobile { get; set; }
        /// <summary>
        /// The three string forms of the date and RawDate are set independently; nothing here keeps
        /// them in agreement with each other or with DateFormat.
        /// </summary>
        public string DateValue { get; set; }
        public string DateValueForPicker { get; set; }
        public string DataName { get; set; }
        public string PlaceHolder { get; set; }
        public DateTime RawDate { get; set; }

    }
}

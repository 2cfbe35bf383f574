/*
 * Pairs a date-time value with an identifier that the constructor generates once, so each instance
 * gets its own.
 */
using System;
using System.Web;
using Newtonsoft.Json;

namespace ZalvoVia.Mvc.Host.Models
{
    public class CommonDateTimeModel
    {
        public CommonDateTimeModel(DateTime dateTimeValue)
        {
            // The default GUID string has 36 characters with four hyphens; removing them leaves 32
            // hex digits.
            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            DateTimeValue = dateTimeValue;
        }

        public DateTime DateTimeValue { get; set; }
        public string InstanceId { get; set; }
    }
}

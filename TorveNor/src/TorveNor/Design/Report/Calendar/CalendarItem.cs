using System;
using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Calendar
{
    /// <summary>A row of a report on its calendar: its date, its text (the first column's value) and its entity.</summary>
    [DataContract]
    public class CalendarItem
    {
        [DataMember] public DateTime StartDate { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string EntityId { get; set; }
    }
}

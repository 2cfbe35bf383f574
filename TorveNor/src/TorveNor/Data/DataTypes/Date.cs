using System;
using System.Runtime.Serialization;

namespace TorveNor.Data.DataTypes
{
    /// <summary>A calendar date, without the time of day.</summary>
    [DataContract]
    public class Date
    {
        public Date() { }

        public Date(DateTime dateTime)
        {
            DateValue = dateTime.Date;
        }

        [DataMember] public DateTime DateValue { get; set; }
    }
}

/*
 * Joins filters with AND: a registration passes only when every non-null filter in FilterList
 * matches it.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Offers only elements that every filter of the list offers.</summary>
    [DataContract]
    public class IntersectFilter : BaseElementRegistrationFilter
    {
        [DataMember]
        public BaseElementRegistrationFilter[] FilterList { get; set; }

        public override bool Matches(ElementRegistration registration)
        {
            // All is true on an empty sequence, so a null or empty FilterList, or one holding only
            // nulls, passes every registration; evaluation stops at the first filter that rejects.
            return System.Linq.Enumerable.All(FilterList ?? new BaseElementRegistrationFilter[0], f => f == null || f.Matches(registration));
        }
    }
}

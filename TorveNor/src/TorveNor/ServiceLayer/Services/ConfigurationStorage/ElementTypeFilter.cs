/*
 * Passes a registration when its ElementType is one of Attributes, so a picker offers only those
 * kinds of element.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Offers only elements of the given types.</summary>
    [DataContract]
    public class ElementTypeFilter : BaseElementRegistrationFilter
    {
        [DataMember]
        public ElementType[] Attributes { get; set; }

        public override bool Matches(ElementRegistration registration)
        {
            // A null Attributes passes every registration, while an empty array passes none.
            return Attributes == null || System.Array.IndexOf(Attributes, registration.ElementType) >= 0;
        }
    }
}

using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Limits which registered elements an element picker offers.</summary>
    [DataContract]
    [KnownType(typeof(ElementTypeFilter))]
    [KnownType(typeof(IntersectFilter))]
    public abstract class BaseElementRegistrationFilter
    {
        /// <summary>Whether the picker offers the registration.</summary>
        public abstract bool Matches(ElementRegistration registration);
    }
}

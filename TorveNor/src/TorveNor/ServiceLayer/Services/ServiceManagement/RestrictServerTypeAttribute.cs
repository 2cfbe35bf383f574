using System;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>Limits the instance types that host a service contract.</summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public class RestrictServerTypeAttribute : Attribute
    {
        public InstanceType[] AllowedInstancesTypes { get; set; }
    }
}

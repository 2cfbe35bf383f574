using System;
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia.Utilities
{
    /// <summary>
    /// The serializer's state that InterceptorWriter reads.
    /// </summary>
    public static class InterceptorSerializer
    {
        /// <summary>The user context of the call being (de)serialized on this thread; null when there is none.</summary>
        [ThreadStatic]
        public static AbstractUserContext DeserializeUserContext;
    }
}

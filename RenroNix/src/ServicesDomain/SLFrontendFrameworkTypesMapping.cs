using System;
using System.Collections.Generic;

namespace RenroNix.ServicesDomain
{
    /// <summary>
    /// While created (around ServiceLoader.UpdateDynamicKnownTypesFiles), the names the Silverlight client knows the
    /// services' known types by: the client library builds the same model types under the same full names.
    /// </summary>
    public static class SLFrontendFrameworkTypesMapping
    {
        private static Dictionary<Type, string> mapping;

        public static IDictionary<Type, string> Mapping => mapping;

        public static void Create()
        {
            mapping = new Dictionary<Type, string>();
            foreach (Type type in TorveNor.ServiceLayer.Actions.BaseActionType.GetKnownTypes())
                mapping[type] = type.FullName;
        }

        public static void Clean()
        {
            mapping = null;
        }
    }
}

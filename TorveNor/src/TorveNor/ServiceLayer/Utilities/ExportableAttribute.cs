using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Marks an entity type that is exported with the objects that use it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportableAttribute : Attribute
    {
    }
}

using System;

namespace TorveNor.Utilities.Data
{
    /// <summary>Which members of a type <see cref="DataUtilities.GetDataDescriptionsForType"/> describes.</summary>
    [Flags]
    public enum DataDescriptionType
    {
        Readable = 1,
        Writable = 2,
        ReadWrite = Readable | Writable,
        Properties = Readable,
        DecisionsNative = Readable
    }
}

/*
 * Flag values that choose which members to describe. The lower-case and synonym names are aliases
 * of Readable (1) or Writable (2), and ReadWrite (3) combines both.
 */
using System;

namespace TorveNor.Utilities.Data
{
    /// <summary>Which members of a type <see cref="DataUtilities.GetDataDescriptionsForType"/> describes.</summary>
    [Flags]
    public enum DataDescriptionType
    {
        Readable = 1,
        readable = Readable,
        Input = Readable,
        Writable = 2,
        writeable = Writable,
        Output = Writable,
        ReadWrite = Readable | Writable,
        Properties = Readable,
        DecisionsNative = Readable
    }
}

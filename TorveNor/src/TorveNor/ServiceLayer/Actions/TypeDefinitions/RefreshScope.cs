using System;

namespace TorveNor.ServiceLayer.Actions.TypeDefinitions
{
    /// <summary>What a finished action asks the clients to refresh.</summary>
    [Flags]
    public enum RefreshScope
    {
        None = 0,
        Self = 1,
        Parent = 2,
        Global = 4
    }
}

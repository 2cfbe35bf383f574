using System;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A boot step that runs only when upgrading from a version older than <see cref="OnlyRunIfUpgradingFrom"/>.
    /// </summary>
    public interface IInitializeUpgrade
    {
        Version OnlyRunIfUpgradingFrom { get; }
    }
}

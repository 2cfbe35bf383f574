using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A boot step that is told the type of the instance running it.
    /// </summary>
    public interface IInstanceAware
    {
        InstanceType InstanceType { get; set; }
    }
}

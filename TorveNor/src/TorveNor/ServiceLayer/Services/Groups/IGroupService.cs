using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>The groups' contract (named by the server's initialization; no operation of it is called in the tree).</summary>
    [ServiceContract]
    public interface IGroupService
    {
    }
}

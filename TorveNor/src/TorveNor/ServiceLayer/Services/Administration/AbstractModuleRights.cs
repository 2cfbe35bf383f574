using System.Xml.Serialization;

namespace TorveNor.ServiceLayer.Services.Administration
{
    /// <summary>Rights an account holds in a module (Account.Rights, stored with the account).</summary>
    [XmlInclude(typeof(PortalAdministratorModuleRight))]
    public abstract class AbstractModuleRights
    {
    }
}

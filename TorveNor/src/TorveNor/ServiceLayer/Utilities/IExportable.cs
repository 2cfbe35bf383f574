using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// An object that names the stored entities it needs, so that they are exported with it.
    /// </summary>
    public interface IExportable
    {
        IORMEntity[] GetExportEntities(IORMEntity[] entities);
    }
}

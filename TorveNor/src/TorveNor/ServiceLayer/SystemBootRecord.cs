using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>A start of the server (table system_boot_record): their count tells a first start from later ones.</summary>
    [ORMEntity]
    public class SystemBootRecord : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }
    }
}

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// An object that the ORM stores: its class carries <see cref="ORMEntityAttribute"/> and its
    /// stored members <see cref="ORMFieldAttribute"/>.
    /// </summary>
    public interface IORMEntity
    {
    }
}

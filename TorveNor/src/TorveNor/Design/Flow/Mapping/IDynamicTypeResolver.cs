namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>Finds what defined types and enumerations are made of (the web portal asks its server).</summary>
    public interface IDynamicTypeResolver
    {
        DefinedTypeMetadata Resolve(DecisionsDefinedType type);
        string[] Resolve(DecisionsEnumType enumType);
    }
}

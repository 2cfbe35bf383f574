namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Which types a type picker offers.</summary>
    public enum TypeCategory
    {
        Default,
        All,
        Class,
        DataTypes,
        DecisionsNative,
        Entity,
        EntityType,
        TagTypeElement
    }
}

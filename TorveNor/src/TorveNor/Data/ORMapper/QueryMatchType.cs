namespace TorveNor.Data.ORMapper
{
    public enum QueryMatchType
    {
        Equals,
        NotEquals
    }
}

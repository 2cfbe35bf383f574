namespace TorveNor.Design
{
    /// <summary>An element that names the other entities it uses.</summary>
    public interface IElementLinkProvider
    {
        ElementUsageData[] GetElementUsages();
    }
}

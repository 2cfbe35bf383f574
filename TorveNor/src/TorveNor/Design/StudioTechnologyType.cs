namespace TorveNor.Design
{
    /// <summary>The UI the designer studio runs in: the Silverlight UI (003) or the HTML portal.</summary>
    public enum StudioTechnologyType
    {
        Silverlight,
        HTML
    }
}

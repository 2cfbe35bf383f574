namespace TorveNor.Design
{
    /// <summary>The UI the designer studio runs in: the Silverlight UI (Decisions.Silverlight.UI) or the HTML portal.</summary>
    public enum StudioTechnologyType
    {
        Silverlight,
        HTML
    }
}

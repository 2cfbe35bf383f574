namespace Decisions.Silverlight.UI.Core
{
    /// <summary>Common root of the property and object editors.</summary>
    public interface IEditor
    {
    }
}

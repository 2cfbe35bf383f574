namespace Decisions.Silverlight.UI.Contexts
{
    /// <summary>The place (designer, portal page) an editor runs in; passed on to the editors it opens.</summary>
    public interface ISilverContext
    {
    }
}

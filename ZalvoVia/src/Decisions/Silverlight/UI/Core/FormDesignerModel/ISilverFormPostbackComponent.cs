namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    /// <summary>Marks a component whose click posts the form back (the host runs the form's rules on it).</summary>
    public interface ISilverFormPostbackComponent
    {
    }
}

namespace Decisions.Silverlight.UI.Contexts
{
    /// <summary>What a designer is opened on; handed to the designer's handler at start.</summary>
    public class DesignerInformation
    {
    }
}

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>Where a form shown in a sub-dialog is placed (callers only pass it on).</summary>
    public enum FormPositionType
    {
    }
}

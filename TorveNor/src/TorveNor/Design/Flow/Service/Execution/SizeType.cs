namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>How a form's size is given when it is shown in its own window or a sub-dialog (callers only pass it on).</summary>
    public enum SizeType
    {
    }
}

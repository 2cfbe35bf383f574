namespace TorveNor
{
    /// <summary>An element that reports its own validation issues.</summary>
    public interface IValidationSource
    {
        ValidationIssue[] GetValidationIssues();
    }
}

namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>When an approval's requester is told of its progress.</summary>
    public enum NotifyWhen
    {
        AfterEachApproval,
        Never,
        OnCompletion,
        OnRejection
    }
}

namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>What an approval level comes to when its time runs out.</summary>
    public enum TimeOutAction
    {
        Approved,
        Rejected,
        Escalated
    }
}

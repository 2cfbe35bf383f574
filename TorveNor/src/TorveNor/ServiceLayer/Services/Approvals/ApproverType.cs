namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>What an approver's name names.</summary>
    public enum ApproverType
    {
        User,
        Group,
        Relation
    }
}

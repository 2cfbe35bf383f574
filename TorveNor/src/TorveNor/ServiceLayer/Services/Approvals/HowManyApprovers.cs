namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>Whether a level of an approval needs all of its approvers or any one.</summary>
    public enum HowManyApprovers
    {
        All,
        Any
    }
}

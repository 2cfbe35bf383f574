namespace TorveNor.ServiceLayer
{
    /// <summary>What <see cref="IActivationService.HostService"/> found.</summary>
    public enum HostStatus
    {
        Hosted,
        NotFound
    }
}

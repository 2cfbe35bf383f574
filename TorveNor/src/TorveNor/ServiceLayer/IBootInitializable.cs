namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A boot step: the instance whose environment is listed runs it in its phase, ordered by ordinal.
    /// </summary>
    public interface IBootInitializable
    {
        void Initialize();
        int Ordinal { get; }
        InitializableHost[] Environments { get; }
        InitializablePhase Phase { get; }
        string Name { get; }
    }
}

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A boot step that may ask for its instance to be restarted once it has run.
    /// </summary>
    public interface IBootInitalizeRestartCheck
    {
        bool NeedsRestart { get; }
    }
}

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// Marks a boot step that runs on a background thread.
    /// </summary>
    public interface IInitilizeInThread
    {
    }
}

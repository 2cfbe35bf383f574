namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A class initialized once when its instance starts.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}

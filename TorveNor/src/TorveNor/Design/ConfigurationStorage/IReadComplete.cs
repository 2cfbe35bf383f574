namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>Called by <see cref="ObjectGraphSerializer"/> on an object once all its values are read.</summary>
    public interface IReadComplete
    {
        void ReadComplete();
    }
}

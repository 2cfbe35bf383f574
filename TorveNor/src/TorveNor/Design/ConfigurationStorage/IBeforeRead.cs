namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>Called by <see cref="ObjectGraphSerializer"/> on an object before its values are read into it.</summary>
    public interface IBeforeRead
    {
        void BeforeRead();
    }
}

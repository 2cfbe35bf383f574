namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>Called by <see cref="ObjectGraphSerializer"/> on an object before its values are written.</summary>
    public interface IBeforeWrite
    {
        void BeforeWrite();
    }
}

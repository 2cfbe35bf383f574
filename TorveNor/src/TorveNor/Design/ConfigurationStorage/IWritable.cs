namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>An object that writes and reads values of its own, besides its [WritableValue] members, when <see cref="ObjectGraphSerializer"/> stores it.</summary>
    public interface IWritable
    {
        void Save(WriteStream stream);
        void Read(ReadStream stream);
    }
}

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A step or component that takes flow data, described by <see cref="InputData"/>.</summary>
    public interface IDataConsumer
    {
        DataDescription[] InputData { get; }
    }
}

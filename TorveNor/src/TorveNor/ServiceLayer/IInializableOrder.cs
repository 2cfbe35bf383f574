namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// Marks an initializable whose order is given by its ordinal.
    /// </summary>
    public interface IInializableOrder
    {
    }
}

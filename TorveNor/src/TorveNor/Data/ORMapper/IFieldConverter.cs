namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Sets the column type of a field and turns a member value into the value written to the database.
    /// </summary>
    public interface IFieldConverter
    {
        string DatabaseType { get; }

        object ToDatabaseValue(object value);
    }
}

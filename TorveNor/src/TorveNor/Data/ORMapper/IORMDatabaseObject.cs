namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// A database object (view, function...) that an installation script creates over entity tables.
    /// </summary>
    public interface IORMDatabaseObject
    {
        /// <summary>The name of the script file that creates the object.</summary>
        string ScriptFileName { get; }

        /// <summary>Makes sure the tables the script uses exist before it runs.</summary>
        void CheckBasicTypes();
    }
}

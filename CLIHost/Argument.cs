namespace Decisions.CLI.UI
{
    /// <summary>
    /// One "-name value" of a command line; Value is null for a bare "-name".
    /// </summary>
    public class Argument
    {
        public Argument(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }
}

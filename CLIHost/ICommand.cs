using System.Collections.Generic;
using System.IO;

namespace Decisions.CLI.UI
{
    /// <summary>
    /// A command of the CLI host, run by its Name with the arguments of its command line.
    /// </summary>
    public interface ICommand
    {
        string Name { get; }
        string GetUsage();
        void Execute(Dictionary<string, Argument> args, TextReader input, TextWriter output);
    }
}

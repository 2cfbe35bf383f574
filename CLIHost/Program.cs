using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Decisions.CLI.Host.Utilities;
using Decisions.CLI.UI;
using TorveNor;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace Decisions.CLI.Host
{
    /// <summary>
    /// The CLI host: "login -sessionid S -servicefetcher URL" (or "-username U -password P" for the session) logs in and builds the commands from
    /// the server's actions; "executescript -source FILE" runs a file's lines as commands. A
    /// command line given to the program (as InitializationHelper.RunCLIHost passes it, with its
    /// -sessionid and -servicefetcher) runs once; without one the lines of the input run until "exit".
    /// </summary>
    public class Program
    {
        private static readonly Log log = new Log(typeof(Program));

        private readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>();

        public Program()
        {
            foreach (string module in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Decisions.CLI.Host.Actions.*.dll"))
                Assembly.LoadFrom(module);
        }

        public static int Main(string[] args)
        {
            Program host = new Program();
            if (args.Length > 0)
                return host.Run(args, Console.In, Console.Out) ? 0 : 1;
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
                host.Run(Split(line), Console.In, Console.Out);
            return 0;
        }

        /// <summary>
        /// Runs one command line; false (after printing why) when it fails.
        /// </summary>
        public bool Run(string[] line, TextReader input, TextWriter output)
        {
            if (line.Length == 0) return true;
            Dictionary<string, Argument> args = ParseArguments(line);
            string name = line[0].ToLower();
            try
            {
                if (args.ContainsKey("sessionid") || args.ContainsKey("username"))
                    Login(Value(args, "sessionid"), Value(args, "username"), Value(args, "password"), Value(args, "servicefetcher"));
                if (name == "login")
                    return true;
                if (name == "executescript")
                    return File.ReadAllLines(args["source"].Value).Select(Split).All(l => Run(l, input, output));
                ICommand command;
                if (!commands.TryGetValue(name, out command))
                    throw new Exception(string.Format("unknown command '{0}'", name));
                command.Execute(args, input, output);
                return true;
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, string.Format("error running '{0}'", string.Join(" ", line)));
                output.WriteLine("error: {0}", ex.InnerException != null ? ex.Message + ": " + ex.InnerException.Message : ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Logs in by the session id, else by user name and password through the account service; with the service
        /// fetcher's URL the services clients call the services beside it and the actions become commands.
        /// </summary>
        public void Login(string sessionId, string userName, string password, string serviceFetcherUrl)
        {
            if (serviceFetcherUrl != null)
            {
                ServiceClientFactory.Setup(serviceFetcherUrl, serviceFetcherUrl.StartsWith("net.tcp:") ? BindingType.NetTCP : BindingType.NetHTTP);
                ServiceClientFactory.GetInstance();
            }
            Global.UserContext = sessionId != null ? new SessionUserContext { SessionValue = sessionId }
                : new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext { UserID = userName, Password = password });
            if (serviceFetcherUrl != null)
                AddActions(new FolderServiceClient().GetActionsForAnyEntity(Global.UserContext, new[] { EntityActionType.All }, typeof(Folder).FullName, Global.CurrentFolder == null ? null : Global.CurrentFolder.FolderID));
        }

        /// <summary>
        /// Makes a command of each action whose handler kind the loaded action modules know.
        /// </summary>
        public void AddActions(BaseActionType[] actions)
        {
            foreach (BaseActionType action in actions)
            {
                // The command class the native actions module has for the action's kind of handler.
                Type type = TypeUtilities.FindTypeByFullName(action.CLIActionHandler != null ? "Decisions.CLI.Host.Actions.Native.CLIEntityActionCommand"
                    : action.WebFormActionHandler != null ? "Decisions.CLI.Host.Actions.Native.WebFormEntityActionCommand" : null);
                if (type == null) continue;
                ICommand command = (ICommand)Activator.CreateInstance(type, action);
                commands[command.Name] = command;
            }
        }

        /// <summary>
        /// "-name value" pairs after the command name, by lowercase name.
        /// </summary>
        public static Dictionary<string, Argument> ParseArguments(string[] line)
        {
            Dictionary<string, Argument> args = new Dictionary<string, Argument>();
            for (int i = 1; i < line.Length; i++)
            {
                if (!line[i].StartsWith("-")) continue;
                string name = line[i].Substring(1);
                string value = i + 1 < line.Length && !line[i + 1].StartsWith("-") ? line[++i] : null;
                args[name.ToLower()] = new Argument(name, value);
            }
            return args;
        }

        private static string Value(Dictionary<string, Argument> args, string name)
        {
            return args.ContainsKey(name) ? args[name].Value : null;
        }

        /// <summary>
        /// The words of a command line; a "quoted value" is one word.
        /// </summary>
        public static string[] Split(string line)
        {
            return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
        }
    }
}

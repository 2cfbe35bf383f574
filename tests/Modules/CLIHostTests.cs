/*
 * Drives the command-line host end to end against the server run by the Server collection fixture.
 * The test first saves a folder whose behaviour offers one action with a CLI handler. It then logs
 * the host in, and the host turns that action into a command and runs it. Both Run calls share one
 * Program instance and one StringWriter, so the login state carries over to the command. Because
 * the final check compares the whole writer after Trim, the login may write nothing but
 * whitespace.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Decisions.CLI.Host;
using Decisions.CLI.Host.Utilities;
using Decisions.CLI.UI;
using Decisions.CLI.UI.Interfaces;
using EnsureDefaultAccount = RenroNix.EnsureDefaultAccount;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Tests.Portal;
using Xunit;

namespace Tests.Modules
{
    /// <summary>Over the core services ServerFixture hosts (its port and first account), where the clients point.</summary>
    [Collection("Server")]
    public class CLIHostTests
    {
        /// <summary>
        /// Command handler built for the folder's only action. It keeps the entity ID it is given
        /// and, on Execute, writes the -text value followed by " in " and that ID.
        /// </summary>
        public class EchoAction : ICLIEntityAction
        {
            /// <summary>
            /// Set by SetEntityID before Execute runs, which is why the expected output ends with
            /// the folder's ID.
            /// </summary>
            private string entityId;
            public string Name { get { return "echo"; } }
            public string GetUsage() { return "-text TEXT"; }
            public void SetUserContext(AbstractUserContext context) { }
            public void SetEntityAction(BaseActionType action) { }
            public void SetEntityID(string entityId, string entityTypeName) { this.entityId = entityId; }
            public void Execute(Dictionary<string, Argument> args, TextReader input, TextWriter output)
            {
                // args is keyed by the option name without its dash. A command line without -text
                // would make this indexer throw KeyNotFoundException.
                output.WriteLine("{0} in {1}", args["text"].Value, entityId);
            }
        }

        public class EchoFolder : DefaultFolderBehavior
        {
            /// <summary>
            /// Ignores the proposed actions and types and returns exactly one action, so this is
            /// the only folder-specific command the host can build.
            /// </summary>
            public override BaseActionType[] GetFolderActions(Folder folder, BaseActionType[] proposedActions, EntityActionType[] types)
            {
                // The action is named "Echo Text", but the test invokes it as echotext, so it
                // passes only if the command name is that name lowercased with the space removed.
                return new[] { new BaseActionType { Name = "Echo Text", CLIActionHandler = new CLIActionHandler { ClassName = typeof(EchoAction).FullName } } };
            }
        }

        [Fact]
        public void LogsInBuildsTheCommandsFromTheFolderActionsAndRunsOne()
        {
            // The folder's ID, "CLI TEST FOLDER", is the text EchoAction appends to its output.
            // ShowInTree false keeps the folder out of the folder tree.
            Global.CurrentFolder = new Folder("CLI TEST FOLDER", "CLI Test", null) { FolderBehaviorType = typeof(EchoFolder).FullName, ShowInTree = false };
            // Saved as the system user so the folder and its behaviour exist on the server before
            // the host logs in and asks for actions.
            FolderService.Instance.Save(new SystemUserContext(), Global.CurrentFolder);
            Program host = new Program();
            StringWriter output = new StringWriter();
            // Logs in as the default account with its known password. The service fetcher URL is
            // the fixture's base URL with ServiceFetcher appended.
            Assert.True(host.Run(Program.Split(string.Format("login -username {0} -password {1} -servicefetcher {2}ServiceFetcher",
                Settings.GetSettings().DefaultAccountEmailAddress, EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD, ServiceClientFactory.BaseUrl)), TextReader.Null, output));
            // Split must keep the quoted "hello there" together as one argument value, or the
            // echoed text would be cut short.
            Assert.True(host.Run(Program.Split("echotext -text \"hello there\""), TextReader.Null, output));
            Assert.Equal("hello there in CLI TEST FOLDER", output.ToString().Trim());
        }
    }
}

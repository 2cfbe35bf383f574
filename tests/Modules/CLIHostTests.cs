using System.Collections.Generic;
using System.IO;
using Decisions.CLI.Host;
using Decisions.CLI.UI;
using Decisions.CLI.UI.Interfaces;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Modules
{
    public class CLIHostTests
    {
        public class EchoAction : ICLIEntityAction
        {
            private AbstractUserContext userContext;
            public string Name { get { return "echo"; } }
            public string GetUsage() { return "-text TEXT"; }
            public void SetUserContext(AbstractUserContext context) { userContext = context; }
            public void SetEntityAction(BaseActionType action) { }
            public void SetEntityID(string entityId, string entityTypeName) { }
            public void Execute(Dictionary<string, Argument> args, TextReader input, TextWriter output)
            {
                output.WriteLine("{0} for {1}", args["text"].Value, ((SessionUserContext)userContext).SessionValue);
            }
        }

        [Fact]
        public void ACommandBuiltFromAServerActionPrintsItsResult()
        {
            Program host = new Program();
            host.AddActions(new[] { new BaseActionType { Name = "Echo Text", CLIActionHandler = new CLIActionHandler { ClassName = typeof(EchoAction).FullName } } });
            StringWriter output = new StringWriter();
            Assert.True(host.Run(Program.Split("echotext -text \"hello there\" -sessionid s1"), TextReader.Null, output));
            Assert.Equal("hello there for s1", output.ToString().Trim());
        }
    }
}

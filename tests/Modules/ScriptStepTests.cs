using System.Collections.Generic;
using Scripting;
using TorveNor;
using TorveNor.Design.Flow;
using Xunit;

namespace Tests.Modules
{
    public class ScriptStepTests
    {
        [Fact]
        public void RunsItsScriptAndReturnsTheValue()
        {
            var step = new ScriptStep { ScriptCode = "public int Add(int a, int b) { return a + b; }" };
            ResultData result = step.Run(new StepStartData(new Dictionary<string, object> { { "a", 2 }, { "b", 3 } }));
            Assert.Equal("Done", result.ExitPointName);
            Assert.Equal(5, result.Data["Result"]);
        }

        [Fact]
        public void CompileErrorBecomesItsValidationIssue()
        {
            var step = new ScriptStep { ScriptCode = "public int Broken( { }" };
            ValidationIssue issue = Assert.Single(step.GetValidationIssues());
            Assert.Equal(BreakLevel.Fatal, issue.Level);
            Assert.Equal("ScriptCode", issue.ReferenceProperty);
            Assert.Null(step.GetMethodInfo());
        }
    }
}

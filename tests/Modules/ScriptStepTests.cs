/*
 * Exercises ScriptStep, which compiles the C# method held in ScriptCode and runs it as a flow
 * step. It also covers the stored-script path: a ScriptStorage row, the factory that lists that
 * row as a toolbox step, and the DefinedScriptStep the factory creates. Step inputs reach the
 * method by parameter name, and the return value comes back under Result on the Done exit point. A
 * compile error is not thrown; it is reported as one fatal validation issue against ScriptCode,
 * and no MethodInfo is produced. The stored-script test restores the fixture before it stores
 * anything and removes its row afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenroNix;
using Scripting;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using Xunit;

namespace Tests.Modules
{
    [Collection("Server")]
    public class ScriptStepTests
    {
        [Fact]
        public void RunsItsScriptAndReturnsTheValue()
        {
            // ScriptCode is a bare method with no surrounding class.
            var step = new ScriptStep { ScriptCode = "public int Add(int a, int b) { return a + b; }" };
            // Inputs a = 2 and b = 3 are matched to the parameters a and b, so Add returns 5.
            ResultData result = step.Run(new StepStartData(new Dictionary<string, object> { { "a", 2 }, { "b", 3 } }));
            Assert.Equal("Done", result.ExitPointName);
            // Result holds the boxed int, so it compares equal to the int 5.
            Assert.Equal(5, result.Data["Result"]);
        }

        [Fact]
        public void CompileErrorBecomesItsValidationIssue()
        {
            // The unclosed parameter list cannot compile.
            var step = new ScriptStep { ScriptCode = "public int Broken( { }" };
            // Assert.Single fails unless the compile error yields exactly one issue.
            ValidationIssue issue = Assert.Single(step.GetValidationIssues());
            Assert.Equal(BreakLevel.Fatal, issue.Level);
            Assert.Equal("ScriptCode", issue.ReferenceProperty);
            // With nothing compiled, GetMethodInfo gives null instead of throwing.
            Assert.Null(step.GetMethodInfo());
        }

        [Fact]
        public void AStoredScriptIsListedByItsFactoryAndItsSavedStepReturnsItsValue()
        {
            // Restores the fixture and reruns the initializable classes so SCRIPTS_FOLDER_ID
            // exists, with ScriptFolder behaviour, before the script is stored there.
            ServerFixture.Restore();
            new RunInitializableClasses().Initialize();
            Assert.Equal(typeof(ScriptFolder).FullName, FolderService.Instance.GetByID(null, "SCRIPTS_FOLDER_ID").FolderBehaviorType);
            // The rule-step factory has to be discoverable among the public IRuleStepFactory
            // types.
            Assert.Contains(typeof(ScriptRuleEntityFactory), TypeUtilities.FindAllPublicTypes(typeof(IRuleStepFactory)));
            // A fresh Guid as ID keeps this row apart from rows left by other runs.
            var storage = new ScriptStorage { Id = Guid.NewGuid().ToString(), EntityName = "Double", EntityFolderID = "SCRIPTS_FOLDER_ID", ScriptCode = "public int Double(int x) { return 2 * x; }" };
            new ORM<ScriptStorage>().Store(storage);
            try
            {
                var factory = new ScriptStepFactory();
                // A stored script's toolbox ID is "SCRIPT:" followed by its storage ID. Single
                // fails if the factory lists that ID zero times or more than once.
                FlowStepToolboxInformation info = factory.GetStepsInformation(new[] { "Integration", "Scripting" }, null, null).Single(i => i.StepId == "SCRIPT:" + storage.Id);
                // The created step is round-tripped through ObjectGraphSerializer, as a saved flow
                // would store it, and must still run after deserializing into a DefinedScriptStep.
                byte[] saved = ObjectGraphSerializer.Serialize(factory.CreateStep(info.Categories, info.StepId));
                DefinedScriptStep step = ObjectGraphSerializer.Deserialize(saved, new DefinedScriptStep());
                // Input x = 21 runs through Double, 2 * 21, giving 42.
                Assert.Equal(42, step.Run(new StepStartData(new Dictionary<string, object> { { "x", 21 } })).Data["Result"]);
            }
            finally
            {
                // Deleted in finally so a failed assertion does not leave the script listed for
                // later tests.
                new ORM<ScriptStorage>().Delete(storage);
            }
        }
    }
}

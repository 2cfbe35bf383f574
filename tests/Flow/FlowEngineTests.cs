/*
 * Runs stored flows through the flow, form and assignment service clients over WCF. Each flow is
 * serialized into an ElementRegistration and stored, and the registration id is the flow id given
 * to the clients. The static constructor makes the portal services tests' static setup run first,
 * and each test instance restores the server fixture before it runs. The tests cover a synchronous
 * run along outcome paths, a flow used as a true/false form rule, a form step that pauses and
 * resumes by tracking ids, and an assigned form taken and closed by its account.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using Scripting;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Flow
{
    /// <summary>
    /// Stored flows run by the engine, through the services' clients over WCF (hosted as the portal tests host the core's
    /// services). Needs the local PostgreSQL of scripts/start-db.sh.
    /// </summary>
    [Collection("Server")]
    public class FlowEngineTests
    {
        private static readonly AbstractUserContext user = new SystemUserContext();
        private static readonly FlowExecutionServiceClient flows = new FlowExecutionServiceClient();
        private static readonly FormServiceClient forms = new FormServiceClient();

        public FlowEngineTests()
        {
            ServerFixture.Restore();
        }

        static FlowEngineTests()
        {
            // RunClassConstructor runs PortalServicesTests' static constructor if it has not run
            // yet, which hosts the services these clients call.
            RuntimeHelpers.RunClassConstructor(typeof(Tests.Portal.PortalServicesTests).TypeHandle);
        }

        private static string Store(TorveNor.Design.Flow.Flow flow)
        {
            ElementRegistration registration = new ElementRegistration { EntityName = flow.Name };
            registration.SetData(ObjectGraphSerializer.Serialize(flow));
            new ORM<ElementRegistration>().Store(registration);
            // This registration id is the flow id passed to every client call.
            return registration.ComponentRegistrationId;
        }

        private static FlowStep Step(string id, object step, string next, params FlowStepInputMapping[] mappings)
        {
            // Every step built here has one outcome, Done, which leads to next; a null next ends
            // the flow on that outcome.
            return new FlowStep { StepId = id, Step = step, InputMappings = mappings, OutcomePaths = new[] { new FlowStepOutcomePath { OutcomeName = "Done", NextStepId = next } } };
        }

        [Fact]
        public void AStoredFlowRunsItsStepsAlongTheOutcomePath()
        {
            // The run starts at add, and its Result feeds double's x through the mapping. With a
            // at 2 and b at 3, add gives 5 and double gives 10.
            string flowId = Store(new TorveNor.Design.Flow.Flow
            {
                Name = "Add then double",
                InputData = new[] { new DataDescription(typeof(int), "a"), new DataDescription(typeof(int), "b") },
                StartStepId = "add",
                Steps = new[]
                {
                    Step("double", new ScriptStep { ScriptCode = "public int Double(int x) { return 2 * x; }" }, null,
                        new FlowStepInputMapping { InputName = "x", DataName = "Result" }),
                    Step("add", new ScriptStep { ScriptCode = "public int Add(int a, int b) { return a + b; }" }, "double"),
                }
            });

            // The flow's inputs come back from InputData in their declared order.
            Assert.Equal(new[] { "a", "b" }, flows.GetFlowInputs(user, flowId).Select(d => d.Name));
            FlowCompletedInstruction done = flows.RunSyncFlowWithData(user, flowId, new[] { new DataPair("a", 2), new DataPair("b", 3) });
            Assert.Equal(10, Assert.Single(done.ResultData).OutputValue);
        }

        [Fact]
        public void AFlowRunAsAFormRuleAnswersWithItsTrueFalseResult()
        {
            string flowId = Store(new TorveNor.Design.Flow.Flow
            {
                Name = "Is adult",
                StartStepId = "check",
                Steps = new[] { Step("check", new ScriptStep { ScriptCode = "public bool IsAdult(int age) { return age >= 18; }" }, null) }
            });
            // The script step's bool result is the rule's answer: age 20 gives true and age 12
            // gives false.
            Assert.True(forms.RunRuleOrFlow(user, null, flowId, new[] { new DataPair("age", 20) }));
            Assert.False(forms.RunRuleOrFlow(user, null, flowId, new[] { new DataPair("age", 12) }));
        }

        [Fact]
        public void AFormStepWaitsAndTheFlowResumesByTrackingIdWithTheFormsData()
        {
            FormStep form = new FormStep
            {
                FormId = "greeting form",
                InputData = new[] { new DataDescription(typeof(string), "name") },
                OutcomeScenarios = new[] { new OutcomeScenarioData("Submit", new DataDescription(typeof(string), "greeting")) }
            };
            string flowId = Store(new TorveNor.Design.Flow.Flow
            {
                Name = "Ask then answer",
                StartStepId = "ask",
                Steps = new[]
                {
                    new FlowStep { StepId = "ask", Step = form, OutcomePaths = new[] { new FlowStepOutcomePath { OutcomeName = "Submit", NextStepId = "answer" } } },
                    Step("answer", new ScriptStep { ScriptCode = "public string Answer(string greeting, string name) { return greeting + \", \" + name; }" }, null),
                }
            });

            // The form step stops the run and returns a form instruction carrying the flow and
            // step tracking ids used to resume it.
            var waiting = Assert.IsType<NextFormInSessionInstruction>(
                flows.StartFlowWithData(user, flowId, new[] { new DataPair("name", "Ann") }));
            Assert.Equal("greeting form", waiting.FormID);
            // GetFormData gives the form the flow data it declares as input, which here is only
            // name.
            Assert.Equal("Ann", Assert.Single(forms.GetFormData(user, waiting.FlowTrackingId, waiting.StepTrackingId)).OutputValue);

            // Submitting greeting follows the Submit path to answer, which joins greeting and
            // name.
            var done = Assert.IsType<FlowCompletedInstruction>(forms.ProcessForm(
                user, waiting.FlowTrackingId, waiting.StepTrackingId, "Submit", new[] { new DataPair("greeting", "Hello") }));
            Assert.Equal("Hello, Ann", Assert.Single(done.ResultData).OutputValue);
            Assert.IsType<FlowCompletedInstruction>(forms.GetCurrentInstructions(user, waiting.FlowTrackingId));
            // The step is already finished, so submitting it a second time must fault.
            Assert.ThrowsAny<FaultException>(() => forms.ProcessForm(
                user, waiting.FlowTrackingId, waiting.StepTrackingId, "Submit", new DataPair[0]));

            // Restarting at the finished step opens the form again under a new step tracking id.
            var again = Assert.IsType<NextFormInSessionInstruction>(flows.RestartAtStep(user, waiting.FlowTrackingId, waiting.StepTrackingId));
            Assert.Equal("greeting form", again.FormID);
            Assert.NotEqual(waiting.StepTrackingId, again.StepTrackingId);
        }

        [Fact]
        public void AnAssignedFormIsListedInItsFolderTakenByItsAccountAndClosedWhenSubmitted()
        {
            string email = Settings.GetSettings().DefaultAccountEmailAddress;
            SessionUserContext session = ServerFixture.Login();
            ElementRegistration approval = new ElementRegistration { EntityName = "Approval form" };
            new ORM<ElementRegistration>().Store(approval);
            FormStep form = new FormStep { FormId = approval.ComponentRegistrationId, AssignedTo = email, OutcomeScenarios = new[] { new OutcomeScenarioData("Approve") } };
            string flowId = Store(new TorveNor.Design.Flow.Flow
            {
                Name = "Approve",
                StartStepId = "approve",
                Steps = new[] { new FlowStep { StepId = "approve", Step = form } }
            });
            // started from a folder, as the portal starts it: the assignment is listed in that folder, by the form's name
            string folderId = System.Guid.NewGuid().ToString();
            // The FolderId in the start data decides which folder the assignment is listed under.
            FlowExecutionStateInstruction started = flows.StartFlowWithData(session, flowId, new[] { new DataPair("FolderId", folderId) });
            AssignmentServiceClient assignments = new AssignmentServiceClient();
            Assignment assignment = Assert.Single(assignments.GetAssignmentsInFolderByAssignmentState(session, folderId, Assignment.ASSIGNED));
            // The assignment takes the registration's entity name rather than the form id, and it
            // records the assigned address as its creator.
            Assert.Equal((started.FlowTrackingId, "Approval form", email), (assignment.FlowTrackingId, assignment.EntityName, assignment.CreatedBy));
            // The creation time must fall within the last five minutes.
            Assert.InRange(assignment.CreatedOnDate, System.DateTime.Now.AddMinutes(-5), System.DateTime.Now);

            var action = Assert.IsType<RunFlowWithFormAction>(assignments.GetAssignmentAction(session, assignment.AssignmentId, "Approval form"));
            // Locks the form for the logged-in account, then submits it through the tracking ids
            // carried by the action's instruction.
            forms.LockAssignedForm(session, action.Intruction.FormForAssignmentId);
            Assert.IsType<FlowCompletedInstruction>(forms.ProcessForm(session, action.Intruction.FlowTrackingId, action.Intruction.StepTrackingId, "Approve", new DataPair[0]));
            // Once Approve completes the flow, the assignment offers no primary actions, which
            // shows it is closed.
            Assert.Empty(assignments.GetPrimaryAssignmentActions(session, assignment.AssignmentId));
        }
    }
}

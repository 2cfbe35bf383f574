/*
 * Drives the portal's FormController end to end. Each test stores a form and a flow as
 * ElementRegistration rows, starts the flow with RunFlow, and then posts back to the controller's
 * other actions. Request builds a fresh controller for each call, so anything that carries over
 * between calls is kept on the server side, keyed by the tracking ids. Post rebuilds those ids
 * from the first form instruction into each form post. Upload and its two wrapper classes replace
 * the request body so that a file upload can be sent without a browser.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Forms;
using Welnotec.Components;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace Tests.Portal
{
    /// <summary>
    /// Flows, forms and assignments through the portal's FormController, as MVC calls it: a request of the logged-in
    /// default administrator; the core's services hosted as the server hosts them (PostgreSQL of scripts/start-db.sh).
    /// </summary>
    public class FormTests
    {
        static readonly SessionUserContext session;

        static FormTests()
        {
            // Runs once for the class, and the session it keeps is the one every Request below is
            // made as.
            ServerFixture.UsePortalFolder();
            session = ServerFixture.Login();
        }

        static FormController Request(string query = "")
        {
            // The query string becomes the request's query. With "name=Ann", for example, RunFlow
            // gets the flow input "name".
            return ServerFixture.Request(new FormController(), session, "/HtmlPage/Form", query);
        }

        /// <summary>A stored form (a text box giving "greeting" on "Submit", a Submit button) and a flow with input "name" that shows it.</summary>
        internal static string StoreFlow(out string formId, out Guid boxId, FormCustomRule rule = null, string assignedTo = null, FormDataFlow dataFlow = null, DataDescription[] inputs = null)
        {
            // Besides the text box and the Submit button, there is an event button named "Go",
            // which RaiseEvents clicks in a later test.
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverTextBox { ComponentName = "Greeting", DataName = "greeting", RequiredOnOutputs = new[] { "Submit" } }));
            stack.Children.Add(new SilverStackChildInfo(new SilverButton { OutcomePathName = "Submit" }));
            stack.Children.Add(new SilverStackChildInfo(new SilverEventButton { ComponentName = "Go" }));
            // read once, so that the components' ids are given and stored
            SilverlightPageViewModel form = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(new StoredForm { Root = stack, CustomRules = rule == null ? null : new[] { rule }, DataFlows = dataFlow == null ? null : new[] { dataFlow } }), new SilverlightPageViewModel());
            // The box's id is the form-post key of its value, and validation results name it, so
            // it has to be the id stored below.
            boxId = form.Root.GetChildren<SilverTextBox>().Single().ComponentId;
            // The registration declares that the "Submit" outcome yields the string "greeting".
            ElementRegistration formRegistration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "Greeting form",
                OutcomeData = new[] { new OutcomeScenarioData("Submit", new DataDescription(typeof(string), "greeting")) } };
            // The round-tripped root is what gets stored, so its ids match boxId.
            formRegistration.SetData(ObjectGraphSerializer.Serialize(new StoredForm { Root = form.Root, CustomRules = form.CustomRules, DataFlows = form.DataFlows }));
            new ORM<ElementRegistration>().Store(formRegistration);
            formId = formRegistration.ComponentRegistrationId;

            // The outcome path of "Submit" leads to no further step, so submitting the form
            // completes the flow. A non-null assignedTo makes the form step an assignment.
            TorveNor.Design.Flow.Flow flow = new TorveNor.Design.Flow.Flow { Name = "Greet", InputData = inputs ?? new[] { new DataDescription(typeof(string), "name") }, StartStepId = "ask", Steps = new[] {
                new FlowStep { StepId = "ask", Step = new FormStep { FormId = formId, AssignedTo = assignedTo, InputData = new[] { new DataDescription(typeof(string), "name") } },
                    OutcomePaths = new[] { new FlowStepOutcomePath { OutcomeName = "Submit" } } } } };
            ElementRegistration flowRegistration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = flow.Name };
            flowRegistration.SetData(ObjectGraphSerializer.Serialize(flow));
            new ORM<ElementRegistration>().Store(flowRegistration);
            return flowRegistration.ComponentRegistrationId;
        }

        /// <summary>A form as the designer stores it: its root and its custom rules (the portal's own view model saves only the root).</summary>
        class StoredForm : IWritable
        {
            /// <summary>
            /// Written under "root". Its assembly-qualified type name goes under "rootType" beside
            /// it.
            /// </summary>
            public SilverFormComponentBase Root;
            public FormCustomRule[] CustomRules;
            public FormDataFlow[] DataFlows;
            /// <summary>
            /// Never used for reading: the stored bytes are read into SilverlightPageViewModel.
            /// </summary>
            public void Read(ReadStream stream) { }
            public void Save(WriteStream stream)
            {
                stream.Add("rootType", Root.GetType().AssemblyQualifiedName);
                stream.Add("root", Root);
                // Null rules and null data flows are left out of the stream rather than written.
                if (CustomRules != null) stream.Add("CustomRules", CustomRules);
                if (DataFlows != null) stream.Add("DataFlows", DataFlows);
            }
        }

        static FormCollection Post(NextFormInSessionInstruction form, string formId, params string[] pairs)
        {
            // These are the hidden fields that tie a post to its flow and step. "i1" matches the
            // instance id the tests pass to RunFlow.
            FormCollection post = new FormCollection { { "_formId", formId }, { "_flowTrackingId", form.FlowTrackingId }, { "_flowStepTrackingId", form.StepTrackingId }, { "_instanceId", "i1" } };
            // Pairs are read as name then value. An odd count makes pairs[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < pairs.Length; i += 2) post.Add(pairs[i], pairs[i + 1]);
            return post;
        }

        [Fact]
        public void RunsAStoredFlowShowsItsFormAndGoesOnWithTheSubmittedData()
        {
            string formId; Guid boxId;
            string flowId = StoreFlow(out formId, out boxId);

            FormSurfaceModel shown = (FormSurfaceModel)((PartialViewResult)Request("name=Ann").RunFlow(flowId, "i1")).Model;
            NextFormInSessionInstruction form = Assert.IsType<NextFormInSessionInstruction>(shown.Instruction);
            Assert.Equal(formId, form.FormID);
            Assert.Equal("Ann", form.FormData.Single(p => p.Name == "name").OutputValue);

            FormCollection post = Post(form, formId, "_outcomePath", "Submit", boxId.ToString(), "Hello");
            // The same post is sent twice: the first time the answer is a script that reports the
            // submit, and the second time the completed flow comes back as a partial view.
            Assert.Contains("\"IsFormSumbit\":true", ((JavaScriptResult)Request().ContinueFlow(post)).Script);
            FormSurfaceModel done = (FormSurfaceModel)((PartialViewResult)Request().ContinueFlow(post)).Model;
            Assert.Equal("Hello", Assert.IsType<FlowCompletedInstruction>(done.Instruction).ResultData.Single(p => p.Name == "greeting").OutputValue);
        }
    
        [Fact]
        public void StartsAFlowFromALinkThatLeavesAnOptionalNumberEmpty()
        {
            string formId; Guid boxId;
            // "count" is an int that may be null. The query gives it an empty value, and the flow
            // still starts with "name" filled.
            string flowId = StoreFlow(out formId, out boxId, inputs: new[] { new DataDescription(typeof(string), "name"), new DataDescription(typeof(int), "count", canBeNull: true) });
            FormSurfaceModel shown = (FormSurfaceModel)((PartialViewResult)Request("name=Ann&count=").RunFlow(flowId, "i1")).Model;
            Assert.Equal("Ann", Assert.IsType<NextFormInSessionInstruction>(shown.Instruction).FormData.Single(p => p.Name == "name").OutputValue);
        }

        static NextFormInSessionInstruction Run(string flowId)
        {
            // Starts the flow with name "Ann" and returns the instruction that shows its first
            // form.
            return (NextFormInSessionInstruction)((FormSurfaceModel)((PartialViewResult)Request("name=Ann").RunFlow(flowId, "i1")).Model).Instruction;
        }

        [Fact]
        public void ValidatesTheRequiredTextBoxAndRunsTheFormsCustomRule()
        {
            string ruleId = StoreRule();
            // The rule's input "greeting" is fed from the form's "greeting" data. A failure inside
            // the rule is reported as a validation error.
            FormCustomRule rule = new FormCustomRule { RuleName = "hello", RuleId = ruleId, ValidationBreakText = "Say hello", BreakLevel = TorveNor.BreakLevel.Critical, RuleExceptionBehavior = CustomRuleNonHandledBehavior.ValidationError,
                Inputs = new[] { new FormCustomRuleInput { IName = "greeting", InputType = FormCustomRuleInputType.Form, FormDataName = "greeting" } } };
            string formId; Guid boxId;
            NextFormInSessionInstruction form = Run(StoreFlow(out formId, out boxId, rule));

            // No value is sent for the required box, so the script reports no submit and names the
            // box's id.
            string script = ((JavaScriptResult)Request().ContinueFlow(Post(form, formId, "_outcomePath", "Submit"))).Script;
            Assert.Contains("\"IsFormSumbit\":false", script);
            Assert.Contains(boxId.ToString(), script);

            // With "Hello" the rule script returns true and nothing is reported. With "Hi" it
            // returns false, which gives one issue carrying the rule's break text.
            Func<string, TorveNor.ValidationIssue[]> validate = greeting => (TorveNor.ValidationIssue[])Request().RunFormValidations(formId, Post(form, formId, "_outcomePath", "Submit", "greeting", greeting)).Data;
            Assert.Empty(validate("Hello").Select(i => i.Reason));
            Assert.Equal("Say hello", Assert.Single(validate("Hi")).Reason);
        }

        /// <summary>A stored flow of one script step with one input (a rule: a flow ending with true or false).</summary>
        static string StoreRule(string input = "greeting", string script = "public bool Check(string greeting) { return greeting == \"Hello\"; }")
        {
            // A single script step ending on "Done". The default script returns true only when
            // greeting equals "Hello".
            TorveNor.Design.Flow.Flow flow = new TorveNor.Design.Flow.Flow { Name = "Script", InputData = new[] { new DataDescription(typeof(string), input) }, StartStepId = "check", Steps = new[] {
                new FlowStep { StepId = "check", Step = new Scripting.ScriptStep { ScriptCode = script },
                    OutcomePaths = new[] { new FlowStepOutcomePath { OutcomeName = "Done" } } } } };
            ElementRegistration registration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = flow.Name };
            registration.SetData(ObjectGraphSerializer.Serialize(flow));
            new ORM<ElementRegistration>().Store(registration);
            return registration.ComponentRegistrationId;
        }

        [Fact]
        public void RaisesAButtonsClickAndRunsTheDataFlowAtStartup()
        {
            // a data flow run when the form shows: the text box consumes the greeting it gives
            FormDataFlow greet = new FormDataFlow { FlowId = StoreRule("name", "public string Greet(string name) { return \"Hello, \" + name; }"), RunAtStartup = true,
                FlowInputs = new[] { new FormCustomRuleInput { IName = "name", InputType = FormCustomRuleInputType.InputData, FormInputName = "name" } },
                FlowOutputs = new[] { new FormDataFlowOutput { OutputName = "Result", FormDataName = "greeting" } } };
            string formId; Guid boxId;
            NextFormInSessionInstruction form = Run(StoreFlow(out formId, out boxId, null, null, greet));
            // Raising the click returns null. The click is recorded in the run surface cached
            // under the flow tracking id and the form id.
            Assert.Null(Request().RaiseEvents(Post(form, formId, "Events", "Click", "ComponentId", "Go")));
            Assert.Equal(new[] { "Go" }, ZalvoVia.Mvc.Host.Helpers.UserDataCache.GetValue<ZalvoVia.Mvc.Host.Helpers.BaseFormRunSurface>(form.FlowTrackingId, formId, "BaseFormRunSurface").postbackButtonsHistory);

            // the form surface's view gives the run surface the step's data
            ZalvoVia.Mvc.Host.Helpers.UserDataCache.GetValue<ZalvoVia.Mvc.Host.Helpers.BaseFormRunSurface>(form.FlowTrackingId, formId, "BaseFormRunSurface").CurrentFormData = ZalvoVia.Mvc.Host.Helpers.Extenders.ToDictionary(form.FormData);
            FormIssues issues = (FormIssues)((JsonResult)Request().RunStartup(Post(form, formId))).Data;
            Assert.True(issues.IsFromStartUp);
            // The box consumes the startup flow's output, which gives "Hello, " + "Ann".
            Assert.Equal("Hello, Ann", Assert.Single(issues.ConsumeDataExecutionList, c => c.ComponentId == boxId.ToString()).ConsumeDataParameter);
        }

        [Fact]
        public void ResumesAFlowByItsTrackingId()
        {
            string formId; Guid boxId;
            NextFormInSessionInstruction form = Run(StoreFlow(out formId, out boxId));
            // No query is sent this time, yet "name" is still present, so it comes from the stored
            // flow state found by the tracking ids.
            NextFormInSessionInstruction again = (NextFormInSessionInstruction)((FormSurfaceModel)((PartialViewResult)Request().ResumeFlowWithTrackingId(form.FlowTrackingId, form.StepTrackingId, "i1")).Model).Instruction;
            Assert.Equal(form.FlowTrackingId, again.FlowTrackingId);
            Assert.Equal("Ann", again.FormData.Single(p => p.Name == "name").OutputValue);
        }

        [Fact]
        public void FillsAndResolvesAnAssignment()
        {
            string formId; Guid boxId;
            // Assigning the form step to the default account's address makes it wait as an
            // assignment instead of showing directly.
            NextFormInSessionInstruction form = Run(StoreFlow(out formId, out boxId, null, Settings.GetSettings().DefaultAccountEmailAddress));
            // The assignment is found by the flow tracking id of the run that was just started,
            // and exactly one row is expected.
            string assignmentId = new ORM<TorveNor.ServiceLayer.Services.Assignments.Assignment>().Fetch(new WhereCondition[] {
                new FieldWhereCondition("flow_tracking_id", QueryMatchType.Equals, form.FlowTrackingId) }, false, true).Single().AssignmentId;
            TorveNor.ServiceLayer.Services.Assignments.AssignmentServiceClient assignments = new TorveNor.ServiceLayer.Services.Assignments.AssignmentServiceClient();
            RunFlowWithFormAction action = (RunFlowWithFormAction)assignments.GetPrimaryAssignmentActions(session, assignmentId).Single();

            // Home's assignment resolver opens it through its action's instruction; taking it locks it to the account
            FormSurfaceModel resolved = (FormSurfaceModel)((PartialViewResult)Request().ExecuteFlowFromInstructionAction(assignmentId, action.ActionUniqueName, "i1")).Model;
            Assert.Equal(form.StepTrackingId, ((NextFormInSessionInstruction)resolved.Instruction).StepTrackingId);
            FormSurfaceModel shown = (FormSurfaceModel)((PartialViewResult)Request().ExecuteRunFlowWithFormAction(action, null, "i1")).Model;
            Assert.Equal("Ann", ((NextFormInSessionInstruction)shown.Instruction).FormData.Single(p => p.Name == "name").OutputValue);
            FormCollection post = Post(form, formId, "_outcomePath", "Submit", boxId.ToString(), "Hello");
            // As in the first test, the first post reports the submit and the second one returns
            // the completed flow.
            Request().ContinueFlow(post);
            Assert.IsType<FlowCompletedInstruction>(((FormSurfaceModel)((PartialViewResult)Request().ContinueFlow(post)).Model).Instruction);
            // Once the flow completes, the assignment offers no more actions.
            Assert.Empty(assignments.GetPrimaryAssignmentActions(session, assignmentId));
        }

        /// <summary>A request whose body is the given bytes (a file sent as the uploader sends it, its name in "qqfile").</summary>
        static FormController Upload(string fileName, byte[] contents)
        {
            // The file name travels in the "qqfile" query value.
            FormController controller = Request("qqfile=" + fileName);
            // Swaps in a context whose request body is the given bytes. It wraps
            // HttpContext.Current, so that has to be set at this point.
            controller.ControllerContext = new ControllerContext(new BodyContext(HttpContext.Current, contents), new RouteData(), controller);
            return controller;
        }

        class BodyContext : HttpContextWrapper
        {
            readonly HttpRequestBase request;
            /// <summary>
            /// Only Request is overridden. Everything else comes from the wrapped context.
            /// </summary>
            public BodyContext(HttpContext context, byte[] body) : base(context) { request = new BodyRequest(context.Request, body); }
            public override HttpRequestBase Request { get { return request; } }
        }

        class BodyRequest : HttpRequestWrapper
        {
            readonly Stream body;
            /// <summary>
            /// A new MemoryStream starts at position 0, so the controller reads the whole body.
            /// </summary>
            public BodyRequest(HttpRequest request, byte[] body) : base(request) { this.body = new MemoryStream(body); }
            public override Stream InputStream { get { return body; } }
        }

        [Fact]
        public void UploadsAFileIntoTheSession()
        {
            JsonResult result = (JsonResult)Upload("a.txt", System.Text.Encoding.UTF8.GetBytes("abc")).UploadFile(null);
            // Data is an object built by the controller, so its "id" is read by reflection and
            // then used to find the file kept in the session.
            string id = (string)result.Data.GetType().GetProperty("id").GetValue(result.Data);
            Assert.Equal("abc", System.Text.Encoding.UTF8.GetString(((TorveNor.Data.DataTypes.FileData)ZalvoVia.Mvc.Host.Models.PropertyGrid.FileHolder.GetFromSession(id)).Contents));
        }

        [Fact]
        public void LoadsACsvIntoTheGridAndEditsItsRows()
        {
            // A header line "a,b" and the rows "1,2" and "3,4". The header does not come back as a
            // row in the assert below.
            string csv = string.Join(Environment.NewLine, "a,b", "1,2", "3,4");
            string validation = "{\"ColumnsExpected\":2,\"Validators\":[]}";
            // sent as a workbook: the grid reads it through the Excel service
            byte[] xlsx = new TorveNor.ServiceLayer.Services.Excel.ExcelServiceClient().CSVToExcel(session, csv, TorveNor.ServiceLayer.Services.Excel.ExcelFileType.Xlsx);
            Upload("data.xlsx", xlsx).DataForCSVGrid("True", "grid1", "name1", "type1", validation);
            // The grid and type names are registered with the prefix "DynamicContextID_". The type
            // entry holds the file's extension.
            Assert.Equal("xlsx", ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.GetRegisteredObject("DynamicContextID_type1"));

            Request().PerformCSVOperation("moveDown", "1", "0", "DynamicContextID_grid1", "", validation);
            Request().PerformCSVOperation("UpdateCellValue", "1", "1", "DynamicContextID_grid1", "9", validation);
            var rows = (System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>)ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.GetRegisteredObject("DynamicContextID_grid1");
            // After the move and the cell update, the row "3,4" comes first with its 4 replaced by
            // 9, followed by the row "1,2".
            Assert.Equal(new[] { "3,9", "1,2" }, rows.Select(r => string.Join(",", r.Values)));
        }
    }
}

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
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Forms;
using Welnotec.Components;
using Welnotec.Designers.Forms.Containers;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Security.Security;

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
            // The portal's folder as the application's (what ASP.NET's host sets): System.Web reads its Web.config.
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../007_ZalvoVia/")));
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
            Tests.Report.ReportViewServiceTests.HostCoreServices();
            session = new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext() { UserID = Settings.GetSettings().DefaultAccountEmailAddress, Password = RenroNix.EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
        }

        static FormController Request(string query = "")
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/HtmlPage/Form", query), new HttpResponse(new StringWriter()));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new System.Web.SessionState.HttpSessionStateContainer("s",
                new System.Web.SessionState.SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            HttpContext.Current.User = new DecisionsPrincipal(new DecisionsIdentity(Settings.GetSettings().DefaultInstanceName, session.SessionValue, session, true));
            FormController controller = new FormController();
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), controller);
            return controller;
        }

        /// <summary>A stored form (a text box giving "greeting" on "Submit", a Submit button) and a flow with input "name" that shows it.</summary>
        internal static string StoreFlow(out string formId, out Guid boxId)
        {
            SilverVerticalStack stack = new SilverVerticalStack();
            stack.Children.Add(new SilverStackChildInfo(new SilverTextBox { ComponentName = "Greeting", DataName = "greeting", RequiredOnOutputs = new[] { "Submit" } }));
            stack.Children.Add(new SilverStackChildInfo(new SilverButton { OutcomePathName = "Submit" }));
            // read once, so that the components' ids are given and stored
            SilverlightPageViewModel form = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(new SilverlightPageViewModel { Root = stack }), new SilverlightPageViewModel());
            boxId = form.Root.GetChildren<SilverTextBox>().Single().ComponentId;
            ElementRegistration formRegistration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "Greeting form",
                OutcomeData = new[] { new OutcomeScenarioData("Submit", new DataDescription(typeof(string), "greeting")) } };
            formRegistration.SetData(ObjectGraphSerializer.Serialize(form));
            new ORM<ElementRegistration>().Store(formRegistration);
            formId = formRegistration.ComponentRegistrationId;

            TorveNor.Design.Flow.Flow flow = new TorveNor.Design.Flow.Flow { Name = "Greet", InputData = new[] { new DataDescription(typeof(string), "name") }, StartStepId = "ask", Steps = new[] {
                new FlowStep { StepId = "ask", Step = new FormStep { FormId = formId, InputData = new[] { new DataDescription(typeof(string), "name") } },
                    OutcomePaths = new[] { new FlowStepOutcomePath { OutcomeName = "Submit" } } } } };
            ElementRegistration flowRegistration = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = flow.Name };
            flowRegistration.SetData(ObjectGraphSerializer.Serialize(flow));
            new ORM<ElementRegistration>().Store(flowRegistration);
            return flowRegistration.ComponentRegistrationId;
        }

        static FormCollection Post(NextFormInSessionInstruction form, string formId, params string[] pairs)
        {
            FormCollection post = new FormCollection { { "_formId", formId }, { "_flowTrackingId", form.FlowTrackingId }, { "_flowStepTrackingId", form.StepTrackingId }, { "_instanceId", "i1" } };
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
            Assert.Contains("\"IsFormSumbit\":true", ((JavaScriptResult)Request().ContinueFlow(post)).Script);
            FormSurfaceModel done = (FormSurfaceModel)((PartialViewResult)Request().ContinueFlow(post)).Model;
            Assert.Equal("Hello", Assert.IsType<FlowCompletedInstruction>(done.Instruction).ResultData.Single(p => p.Name == "greeting").OutputValue);
        }
    }
}

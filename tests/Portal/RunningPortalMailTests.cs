using System.Net;
using Xunit;

namespace Tests.Portal
{
    public partial class RunningPortalTests
    {
        /// <summary>Mailing an export without an address: the mail form's answer is a 400 listing the model's errors (Views/Shared/_AjaxModelErrors.cshtml).</summary>
        [Fact]
        public void MailingAnExportWithoutAddressAnswersItsError()
        {
            LoggedIn((port, cookies) =>
            {
                HttpWebResponse refused = Get(port, "/HtmlPage/Page/SendExportedFileInEmail?To=&Subject=Orders", cookies);
                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                Assert.Contains("<li data-field=\"To\">&#39;To&#39; not specified.</li>", Body(refused));
            });
        }
    }
}

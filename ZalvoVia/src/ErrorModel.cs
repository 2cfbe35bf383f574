/*
 * Data holder for an error view: message, stack trace, service availability and company name.
 */
using System.Web;
using ZalvoVia.Mvc.Host.Helpers;

public class ErrorModel
{
    public string ErrorMessage { get; set; }
    public string ErrorStackTrace { get; set; }
    public bool IsServiceAvailable { get; set; }
    public string CompanyName { get; set; }
}

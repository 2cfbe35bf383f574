/*
 * Carries one record made of a group number string, a stack name and an integer stack value.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public class GroupedBars
    {
        public string GroupNo { get; set; }
        public string StackName { get; set; }
        public int StackValue { get; set; }
    }
}

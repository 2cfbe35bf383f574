using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>
    /// The HTML portal's settings (one row, id HTMLPortalSettings__INSTANCE): how the names of pages shown by the
    /// Silverlight runtime are marked.
    /// </summary>
    [ORMEntity("html_portal_settings")]
    [DataContract]
    public class HTMLPortalSettings : BaseORMEntity
    {
        public const string INSTANCE_ID = "HTMLPortalSettings__INSTANCE";

        [ORMPrimaryKeyField("id")]
        [DataMember] public string Id { get; set; } = INSTANCE_ID;
        [ORMField("silverlight_page_name_prefix")]
        [DataMember] public string SilverlightPageNamePrefix { get; set; }
        [ORMField("silverlight_page_name_suffix")]
        [DataMember] public string SilverlightPageNameSuffix { get; set; }
        [ORMField("show_silverlight_actions")]
        [DataMember] public bool ShowSilverlightActions { get; set; }
    }
}

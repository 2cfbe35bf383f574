using TorveNor.Data.ORMapper;

namespace TorveNor.Utilities.Profiler.Control
{
    /// <summary>A recorded ProfileSession as DataContract XML, by its id.</summary>
    [ORMEntity("profile_session")]
    public class StoredProfileSession : BaseORMEntity
    {
        [ORMPrimaryKeyField("profile_session_id")]
        public string ProfileSessionId { get; set; }

        [ORMField("session_data", typeof(TextFieldConverter))]
        public string SessionDataXml { get; set; }
    }
}

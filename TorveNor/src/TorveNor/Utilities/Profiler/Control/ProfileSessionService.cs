/*
 * Stores profiling sessions as DataContract XML in the profile_session table through the ORM, and
 * reads them back by id for WCF callers. WCF is configured to use one service instance for all
 * calls. Saving and reading share the one serializer created for ProfileSession.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Utilities.Profiler.Control
{
    /// <summary>The recorded profiling sessions, kept through the ORM (table profile_session).</summary>
    [AutoRegisterService("ProfileSessionService", typeof(IProfileSessionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ProfileSessionService : IProfileSessionService
    {
        public static readonly ProfileSessionService Instance = new ProfileSessionService();

        private readonly ORM<StoredProfileSession> orm = new ORM<StoredProfileSession>();
        private readonly DataContractSerializer serializer = new DataContractSerializer(typeof(ProfileSession));

        public void SaveProfileSession(ProfileSession session)
        {
            StringWriter text = new StringWriter();
            // The writer is disposed before text.ToString() runs, so its buffered output has been
            // flushed into the StringWriter.
            using (XmlWriter writer = XmlWriter.Create(text))
                serializer.WriteObject(writer, session);
            // The session's Id is the storage key that GetProfileSessionData later fetches by.
            orm.Store(new StoredProfileSession() { ProfileSessionId = session.Id, SessionDataXml = text.ToString() });
        }

        [RegisterUser]
        public ProfileSession GetProfileSessionData(AbstractUserContext userContext, string profileSessionId)
        {
            // AccountService checks the user context before any stored data is read.
            AccountService.Instance.CheckUserContext(userContext);
            StoredProfileSession stored = orm.Fetch(profileSessionId);
            // A missing id raises a plain Exception. Because IncludeExceptionDetailInFaults is
            // set, it reaches the client as a fault with details.
            if (stored == null) throw new Exception("no profile session " + profileSessionId);
            using (XmlReader reader = XmlReader.Create(new StringReader(stored.SessionDataXml)))
                return (ProfileSession)serializer.ReadObject(reader);
        }
    }
}

/*
 * Hands out a fresh GUID for each object registered through GetEditObjectContext, and
 * GetEditedObject gives the object back under that id; both check the user context first.
 * Registering the same object twice gives two ids.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    /// <summary>Keeps the objects opened for editing by id; the editors change them in place, GetEditedObject gives them back.</summary>
    [AutoRegisterService("FormEditService", typeof(IFormEditService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FormEditService : IFormEditService
    {
        /// <summary>
        /// Shared instance that other services call directly, as RuleEditService does.
        /// </summary>
        public static readonly FormEditService Instance = new FormEditService();

        private readonly ConcurrentDictionary<string, DataPair> editObjects = new ConcurrentDictionary<string, DataPair>();

        [RegisterUser]
        public string GetEditObjectContext(AbstractUserContext userContext, DataPair editObject)
        {
            AccountService.Instance.CheckUserContext(userContext);
            string id = Guid.NewGuid().ToString();
            editObjects[id] = editObject;
            return id;
        }

        [RegisterUser]
        public DataPair GetEditedObject(AbstractUserContext userContext, string editingContextId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            DataPair editObject;
            // The null id is checked first because TryGetValue throws on a null key; a null id and
            // an unknown id both end as ArgumentException.
            if (editingContextId == null || !editObjects.TryGetValue(editingContextId, out editObject))
                throw new ArgumentException("No object opened for editing under " + editingContextId);
            return editObject;
        }
    }
}

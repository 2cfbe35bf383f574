/*
 * Backs the service help pages. It lists a service's methods, shows one method's details together
 * with the available named sessions, and builds the options model for trying a method with a
 * chosen credential and output format. Method and service data come from a
 * ServiceInformationServiceClient created per action and called with the current user context.
 * Static helpers turn a DataDescription into a TypeDescription by resolving its CLR type and
 * listing that type's readable and writable properties as child nodes, classifying types as simple
 * or complex along the way.
 */
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ServiceInformation;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.Data;
using ZalvoVia.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public class ServiceHelpController : Controller
    {
        /// <summary>
        /// MVC turns a null action result into an empty response.
        /// </summary>
        public ActionResult Index()
        {
            return null;
        }

        public ActionResult MethodInfos(string serviceName)
        {
            ServiceInformationServiceClient serviceClient = new ServiceInformationServiceClient();
            DecisionsServiceInfo serviceInfo = serviceClient.GetServiceInfo(ContextHolder.GetCurrentUserContext(), serviceName);
            // The service info is passed to the view as the model as it is, without wrapping.
            return this.View(serviceInfo);
        }

        public ActionResult MethodInfo(string serviceName, string methodName)
        {
            ServiceMethodHelpModel model = new ServiceMethodHelpModel();

            NamedSession[] namedSessionData = ServiceHolder.NamedSessionService.GetAllNamedSession(ContextHolder.GetCurrentUserContext());

            // A null session list becomes an empty array, so the view always gets a sequence of
            // (Id, EntityName) pairs.
            model.NamedSessions = (namedSessionData ?? new NamedSession[0]).Select(s => new KeyValuePair<string, string>(s.Id, s.EntityName)).ToArray();
            ServiceInformationServiceClient serviceClient = new ServiceInformationServiceClient();
            ServiceMethodInfo serviceMethodInfo = serviceClient.GetMethodInfo(ContextHolder.GetCurrentUserContext(), serviceName, methodName);

            model.ServiceMethodInfo = serviceMethodInfo;
            model.ServiceName = serviceName;
            model.MethodName = methodName;

            return this.View(model);
        }

        /// <summary>
        /// Copies the posted options onto a new model next to the looked-up method info. AuthID is
        /// not copied from the post and is set only for the AuthId credential below.
        /// </summary>
        public ActionResult ShowServiceMethodOptions(SelectMethodOptionModel model)
        {
            ServiceInformationServiceClient serviceClient = new ServiceInformationServiceClient();
            ServiceMethodInfo serviceMethodInfo =
                serviceClient.GetMethodInfo(ContextHolder.GetCurrentUserContext(), model.ServiceName, model.MethodName);

            ServiceMethodHelpModel serviceMethodHelpModel = new ServiceMethodHelpModel();
            serviceMethodHelpModel.ServiceMethodInfo = serviceMethodInfo;
            serviceMethodHelpModel.ServiceName = model.ServiceName;
            serviceMethodHelpModel.MethodName = model.MethodName;
            serviceMethodHelpModel.ServiceType = model.ServiceType;
            serviceMethodHelpModel.Credential = model.Credential;
            serviceMethodHelpModel.UserID = model.UserID;
            serviceMethodHelpModel.Password = model.Password;
            serviceMethodHelpModel.SessionValue = model.SessionValue;
            serviceMethodHelpModel.RestServiceType = model.RestServiceType;
            serviceMethodHelpModel.PostAuthInUrl = model.PostAuthInUrl;
            serviceMethodHelpModel.OutputType = model.OutputType;

            // An empty or missing output type falls back to "JSON".
            if (string.IsNullOrEmpty(serviceMethodHelpModel.OutputType))
                serviceMethodHelpModel.OutputType = "JSON";

            // Only the exact value "AuthId" fetches an authentication id for the current user, and
            // that id is URL-encoded before it reaches the view.
            if (serviceMethodHelpModel.Credential == "AuthId")
            {
                string authID = ServiceHolder.AccountService.GetAuthenticationId(ContextHolder.GetCurrentUserContext());
                serviceMethodHelpModel.AuthID = HttpUtility.UrlEncode(authID);
            }

            return this.View(serviceMethodHelpModel);
        }

        /// <summary>
        /// Describes a data item's shape, with the input itself as the parent node. For a
        /// resolvable type, each property that is both readable and writable becomes a child
        /// DataDescription built from the property's mapped type and name. This also writes IsList
        /// back onto the input object. When the type cannot be resolved, ChildNodes is not assigned
        /// and IsComplexType is false.
        /// </summary>
        public static TypeDescription GetTypeDescription(DataDescription dataDescription)
        {
            TypeDescription typeDescription = new TypeDescription();
            bool isComplexType = false;
            Type type = GetTypeFromDataDescription(dataDescription, out isComplexType);

            typeDescription.IsComplexType = isComplexType;

            typeDescription.ParentNode = dataDescription;
            if (type != null)
            {
                // IsList is true only for arrays, so a List<T> reports false. An array's public
                // properties such as Length and Rank are read-only, so arrays get no child nodes.
                dataDescription.IsList = type.IsArray;

                PropertyInfo[] properties = type.GetProperties();
                // GetProperties returns public instance and static properties, and the filter
                // drops the read-only and write-only ones.
                var childNodes = properties.Where(p => p.CanRead && p.CanWrite).Select(s => new DataDescription(DecisionsTypeHelper.GetDecisionsTypeByName(s.PropertyType), s.Name));
                typeDescription.ChildNodes = childNodes.ToArray();
            }
            return typeDescription;
        }

        /// <summary>
        /// A defined type resolves through GetNativeType and a native type through ToNativeType.
        /// Any other kind of type, or a null Type, gives null, and isComplexType is then false.
        /// </summary>
        internal static Type GetTypeFromDataDescription(DataDescription dataDescription, out bool isComplexType)
        {
            Type type = null;

            var decisionsType = dataDescription.Type;
            DecisionsDefinedType decisionsDefinedType = decisionsType as DecisionsDefinedType;
            if(decisionsDefinedType != null)
            {
                type = decisionsDefinedType.GetNativeType();
            }
            else
            {
                DecisionsNativeType t2 = decisionsType as DecisionsNativeType;
                if(t2 != null)
                {
                    type = t2.ToNativeType();
                }
            }
            isComplexType = IsComplex(type);
            return type;
        }

        /// <summary>
        /// A null type, a primitive such as int or double, or a type in GetSimpleTypes counts as
        /// simple. Contains compares exact types, so a specific enum type does not match
        /// typeof(Enum), and it counts as complex along with int? and any array.
        /// </summary>
        internal static bool IsComplex(Type type)
        {
            if (type != null)
            {
                if (type.IsPrimitive || GetSimpleTypes().Contains(type))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static Type[] GetSimpleTypes()
        {
            // A new five-element array is built on each call.
            return new[]
                       {
                           typeof(string), typeof(DateTime),
                           typeof(Enum), typeof(decimal), typeof(Guid)
                       };
        }
    }

    /// <summary>
    /// View model for one method's help page, adding the looked-up method info and the named
    /// sessions as (Id, EntityName) pairs to the selectable options.
    /// </summary>
    public class ServiceMethodHelpModel : SelectMethodOptionModel
    {
        private ServiceMethodInfo serviceMethodInfo_backing;
        public ServiceMethodInfo ServiceMethodInfo { get => serviceMethodInfo_backing; set => serviceMethodInfo_backing = value; }
        private KeyValuePair<string, string>[] namedSessions_backing;
        public KeyValuePair<string, string>[] NamedSessions { get => namedSessions_backing; set => namedSessions_backing = value; }
    }

    /// <summary>
    /// Carries the service and method names, service type, credential choice, login values and
    /// output format posted to ShowServiceMethodOptions, which treats the credential "AuthId" and
    /// an empty OutputType specially.
    /// </summary>
    public class SelectMethodOptionModel
    {
        public SelectMethodOptionModel()
        {
        }

        public string ServiceName { get => serviceName_backing; set => serviceName_backing = value; }
        private string serviceName_backing;
        private string methodName_backing;
        private string serviceType_backing;
        private string credential_backing;
        private string userID_backing;
        private string password_backing;
        private string sessionValue_backing;
        private string restServiceType_backing;
        private string authID_backing;
        private bool postAuthInUrl_backing;
        private string outputType_backing;

        public string MethodName { get => methodName_backing; set => methodName_backing = value; }
        public string ServiceType { get => serviceType_backing; set => serviceType_backing = value; }
        public string Credential { get => credential_backing; set => credential_backing = value; }
        public string UserID { get => userID_backing; set => userID_backing = value; }
        public string Password { get => password_backing; set => password_backing = value; }
        public string SessionValue { get => sessionValue_backing; set => sessionValue_backing = value; }
        public string RestServiceType { get => restServiceType_backing; set => restServiceType_backing = value; }
        public string AuthID { get => authID_backing; set => authID_backing = value; }
        public bool PostAuthInUrl { get => postAuthInUrl_backing; set => postAuthInUrl_backing = value; }
        public string OutputType { get => outputType_backing; set => outputType_backing = value; }
    }
}

namespace ZalvoVia.MVC.Host.Controllers
{
    /// <summary>
    /// Groups action headers and their action types under a header text, with an Order value.
    /// </summary>
    public class ActionsWrapper
    {
        private TorveNor.ServiceLayer.Actions.ActionHeader[] actionsHeader_backing;
        public TorveNor.ServiceLayer.Actions.ActionHeader[] ActionsHeader { get => actionsHeader_backing; set => actionsHeader_backing = value; }
        private TorveNor.ServiceLayer.Actions.BaseActionType[] actions_backing;
        public TorveNor.ServiceLayer.Actions.BaseActionType[] Actions { get => actions_backing; set => actions_backing = value; }
        private string header_backing;
        public string Header { get => header_backing; set => header_backing = value; }
        private int order_backing;
        public int Order { get => order_backing; set => order_backing = value; }
    }
}

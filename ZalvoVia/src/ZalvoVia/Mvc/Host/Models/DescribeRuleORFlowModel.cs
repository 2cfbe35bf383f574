/*
 * Holds the description of a rule or flow element: its element and display types, the chosen REST
 * data option, the get, auth and post URLs, parameter details, flags for REST and service calls,
 * generated service and method names, and login, session and credential values. Every public
 * property only reads or writes a private field, with no checks, defaults or side effects.
 * DescribeServiceModel's second constructor copies GeneratedServiceName, DisplayType, ElementName,
 * GeneratedServiceMethodName, ParameterDisplay and ParametersAndTypes from this model. Because
 * nothing is checked here, a null or empty value passes through unchanged to whatever reads it.
 */
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using System.Collections.Generic;
using System.Web;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Models
{
    public class DescribeRuleORFlowModel
    {
        /// <summary>
        /// Backs the public ElementName property, not a property called Name.
        /// </summary>
        private string _name;
        private ElementType _elementType;
        private DisplayType _displayType;
        /// <summary>
        /// Exposed as SelectedRestData.
        /// </summary>
        private RestDataOption _restData;
        private string _getUrl;
        private string _authUrl;
        private string _postUrl;
        private bool _isComplex;
        private string _parameterDisplay;
        /// <summary>
        /// Exposed as ParametersAndTypes. DescribeServiceModel joins its keys into its Parameters
        /// string, so the parameter order there follows this dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, string> _parameterTypes;
        /// <summary>
        /// Exposed as OptionalParameters. It is null until set.
        /// </summary>
        private string[] _optionalParameter;
        private string _inputString;
        private string _outputString;
        private bool _allowRestAPICall;
        private bool _allowServiceCall;
        private string _reportRunServiceURL;
        private string _generatedServiceName;
        private string _generatedServiceMethodName;
        private string _userId;
        private string _password;
        private string _sessionId;
        private string _authId;
        private Credential _credential;

        public string ElementName { get { return _name; } set { _name = value; } }
        public ElementType ElementType { get { return _elementType; } set { _elementType = value; } }
        public DisplayType DisplayType { get { return _displayType; } set { _displayType = value; } }
        public RestDataOption SelectedRestData { get { return _restData; } set { _restData = value; } }

        public string GetUrl { get { return _getUrl; } set { _getUrl = value; } }
        public string AuthUrl { get { return _authUrl; } set { _authUrl = value; } }
        public string PostUrl { get { return _postUrl; } set { _postUrl = value; } }

        public bool IsComplex { get { return _isComplex; } set { _isComplex = value; } }

        public string ParameterDisplay { get { return _parameterDisplay; } set { _parameterDisplay = value; } }
        public Dictionary<string, string> ParametersAndTypes { get { return _parameterTypes; } set { _parameterTypes = value; } }
        public string[] OptionalParameters { get { return _optionalParameter; } set { _optionalParameter = value; } }
        public string InputString { get { return _inputString; } set { _inputString = value; } }
        public string OutputString { get { return _outputString; } set { _outputString = value; } }

        public bool AllowRestAPICall { get { return _allowRestAPICall; } set { _allowRestAPICall = value; } }
        public bool AllowServiceCall { get { return _allowServiceCall; } set { _allowServiceCall = value; } }
        public string ReportRunServiceURL { get { return _reportRunServiceURL; } set { _reportRunServiceURL = value; } }
        /// <summary>
        /// DescribeServiceModel takes this value as the service name. It uses that name to look up
        /// service information and, when no information is found, to build a fallback endpoint
        /// name.
        /// </summary>
        public string GeneratedServiceName { get { return _generatedServiceName; } set { _generatedServiceName = value; } }
        public string GeneratedServiceMethodName { get { return _generatedServiceMethodName; } set { _generatedServiceMethodName = value; } }

        public string UserId { get { return _userId; } set { _userId = value; } }
        public string Password { get { return _password; } set { _password = value; } }

        public string SessionId { get { return _sessionId; } set { _sessionId = value; } }
        public string AuthId { get { return _authId; } set { _authId = value; } }

        /// <summary>
        /// Kept alongside the separate UserId, Password, SessionId and AuthId strings. This class
        /// does nothing to keep the credential and those strings in step.
        /// </summary>
        public Credential Credential { get { return _credential; } set { _credential = value; } }

    }
}

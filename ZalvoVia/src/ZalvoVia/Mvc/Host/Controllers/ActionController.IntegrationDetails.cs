/*
 * Builds the integration screens and the copyable links a user needs to call or embed a stored
 * element (flow, report, rules package, component, type) or a folder from outside the designer.
 * ViewIntegrationDetails fills a model from an element registration or from cached folder data.
 * DescribeRuleOrFlow turns the chosen display type, data format and credential into sample
 * requests and URLs. The Generate*Url actions return a finished link as JSON. All of them share
 * SetAuthenticationParam, which writes a credential query fragment back into the posted model, and
 * GetReferByParam, which writes the "?{type}Id/Path/Alias=" opening of the query string. FinalUrl
 * then prefixes the base URI, instance name and display identifier, and either appends layout
 * options or wraps the link in an embed tag.
 */
namespace ZalvoVia.Mvc.Host.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    using ZalvoVia.Mvc.Host.Models;
    using DisplayType = ZalvoVia.Mvc.Host.Models.DisplayType;
    using ZalvoVia.Mvc.Host.Models.PropertyGrid;
    using ZalvoVia.Security;

    using TorveNor.ServiceLayer;
    using TorveNor.ServiceLayer.Utilities;

    using Welnotec.Core;


    using System.Collections.Generic;

    using ZalvoVia.Mvc.Host.Helpers;
    using TorveNor;

    using TorveNor.Design.Properties;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using TorveNor.ServiceLayer.Services.Folder;
    using TorveNor.ServiceLayer.Services.ServiceInformation;

    /// <summary>
    /// The action controller.
    /// </summary>
    public partial class ActionController : DecisionsController
    {
        #region Public Methods and Operators

        /// <summary>
        /// The OpenGridPopupEditor.
        /// </summary>
        /// <param name="editorId">
        /// The editor id.
        /// </param>
        /// <param name="pathString">
        /// The path string.
        /// </param>
        /// <param name="callbackOfAdvancedDialog">
        /// The callback Of Advanced Dialog.
        /// </param>
        /// <returns>
        /// The <see cref="ActionResult"/>.
        /// </returns>
        //// GET: /Action/OpenGridPopupEditor
        public ActionResult OpenGridPopupEditor(string editorId, string pathString, string callbackOfAdvancedDialog)
        {
            // The path arrives URL-encoded. After decoding, each comma separates one property
            // name, so "Outer,Inner" becomes ["Outer","Inner"]. A null pathString stays null
            // through UrlDecode and then throws at the split.
            pathString = HttpUtility.UrlDecode(pathString);
            string[] propName = pathString.Split(',');
            string editingContextId;

            ContextProviderNode node;
            // An editor id that starts with "DynamicContextID_" (culture-invariant match at index
            // 0) gets a context built in this controller, snapshotted locally with an empty path.
            // Every other id goes through the context provider service. A null editorId throws
            // here.
            if (editorId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                // In this branch the editing context id comes straight from the locally created
                // provider, and no separate editor registration takes place.
                IContextProvider contextProvider = this.CreateContextForProperty(editorId, propName);
                ContextProviderNode snapshotNode = Models.Helpers.GetContextProviderNode(contextProvider, new string[0], null);
                node = snapshotNode;
                editingContextId = contextProvider.ContextID;
            }
            else
            {
                // Three service calls run in a fixed order: create a provider for the property
                // path, register an editor over it, then take the snapshot. The snapshot is
                // requested with the id returned by registration, not with the provider id.
                string providerId = ServiceHolder.ContextProviderService.CreateContextForProperty(ContextHolder.GetCurrentUserContext(), editorId, propName);
                editingContextId = ServiceHolder.ContextProviderService.RegisterEditor(ContextHolder.GetCurrentUserContext(), providerId);
                ContextProviderNode snapshotNode = ServiceHolder.ContextProviderService.GetSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId);
                node = snapshotNode;
            }
            
           
            // Both branches have set editingContextId and node by this point. The dialog callback
            // name goes to the partial view through ViewData and the mobile flag through ViewBag.
            var model = new ContextProviderNodeModel { EditingContextID = editingContextId, ContextProviderNode = node };
            ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;
            ViewBag.IsMobileRequest = this.isMobileRequest;
            return this.PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", model);
        }

        /// <summary>
        /// The ViewIntegrationDetails.
        /// </summary>
        /// <param name="componentRegistrationId">
        /// The component registration id.
        /// </param>
        /// <param name="folderId">
        /// The folder id.
        /// </param>
        /// <returns>
        /// The <see cref="ActionResult"/>.
        /// </returns>
        [Authorize]
        public ActionResult ViewIntegrationDetails(string componentRegistrationId, string folderId)
        {
            // A registration id takes precedence over folderId. If both are empty, the model
            // carries only the theme path and the named sessions.
            var userContext = ContextHolder.GetCurrentUserContext();

            var model = new ViewIntegrationDetailsModel();
            if (!string.IsNullOrEmpty(componentRegistrationId))
            {
                var elementRegistration = ServiceHolder.ConfigurationStorageService.GetByID(userContext, componentRegistrationId);

                if (elementRegistration == null)
                {
                    // An unknown registration id ends the request with an exception rather than
                    // rendering an empty page.
                    throw new Exception("Elementregistration not found.");
                }

                model.ShouldGenerateService = elementRegistration.ShouldGenerateService;
                model.AreRestApiCallsAllowed = elementRegistration.AllowRESTAPICalls;
                model.EntityId = componentRegistrationId;
                model.FolderId = elementRegistration.EntityFolderID;
                model.ElementName = elementRegistration.EntityName;
                // The element type is chosen by a fixed priority: DecisionFlow, Report,
                // BRMSPackage, Component, Type. For example, attributes {Component, DecisionFlow}
                // give DecisionFlow. If none of these is present, ElementType keeps the model's
                // default.
                if (elementRegistration.ElementAttribute != null && elementRegistration.ElementAttribute.Any())
                {
                    if (elementRegistration.ElementAttribute.Contains(ElementType.DecisionFlow))
                    {
                        model.ElementType = ElementType.DecisionFlow;
                    }
                    else if (elementRegistration.ElementAttribute.Contains(ElementType.Report))
                    {
                        model.ElementType = ElementType.Report;
                    }
                    else if (elementRegistration.ElementAttribute.Contains(ElementType.BRMSPackage))
                    {
                        model.ElementType = ElementType.BRMSPackage;
                    }
                    else if (elementRegistration.ElementAttribute.Contains(ElementType.Component))
                    {
                        model.ElementType = ElementType.Component;
                    }
                    else if (elementRegistration.ElementAttribute.Contains(ElementType.Type))
                    {
                        model.ElementType = ElementType.Type;
                    }
                }

                if (model.ElementType == ElementType.DecisionFlow)
                {
                    // Only the first alias is kept when an entity has several.
                    var aliases = ServiceHolder.AliasService.GetEntityAliases(userContext, componentRegistrationId);
                    if (aliases != null && aliases.Any())
                    {
                        model.Alias = aliases.FirstOrDefault();
                    }

                    // External form step infos are loaded for flows only. Other element types
                    // leave StepInfos unset.
                    var stepInfos = ServiceHolder.FlowEditService.GetAllExternalFormStepInfoForFlow(userContext, componentRegistrationId);
                    model.StepInfos = stepInfos;
                }
                else if (model.ElementType == ElementType.Report)
                {
                    model.IsReport = true;
                }

                // The behavior is recognised by an exact, case-sensitive string match on its type
                // name. A matching registration gets a post URL built from its folder path and
                // name.
                if (elementRegistration.BehaviorType == "TorveNor.Design.Flow.PostToFlowBehavior")
                {
                    model.IsPostToFlowBehavior = true;
                    model.PostToFlowUrl = this.GetPostToFlowUrl(elementRegistration.EntityFolderID, elementRegistration.EntityName);
                }
            }
            else if (!string.IsNullOrEmpty(folderId))
            {
                // Folder details come from SessionSpecificCache, not from the folder service. A
                // cache miss ends the request with an exception.
                var folderViewData = SessionSpecificCache.GetFolderViewData(folderId);
                if (folderViewData == null)
                {
                    throw new Exception("Folder data could not be found");
                }

                model.IsFolder = true;
                model.EntityId = folderId;
                model.ElementName = folderViewData.FolderName;
                if (folderViewData.Pages != null && folderViewData.Pages.Length > 0)
                {
                    // Only pages of type SilverlightPortalPage are listed; other page types are
                    // dropped. When Pages is null or empty, PagesForFolder stays unset.
                    var silverlightPages = folderViewData.Pages.Where(p => p is SilverlightPortalPage).Cast<SilverlightPortalPage>();
                    model.PagesForFolder = silverlightPages.ToArray();
                }
            }

            // The theme path is produced on every route, including the case where neither id was
            // given.
            model.ThemeFilePath = this.GenerateThemeData(null, null, null);

            // A null result from the service is treated as an empty list. Each session is reduced
            // to an id/name pair for the view.
            var namedSession = ServiceHolder.NamedSessionService.GetAllNamedSession(userContext);
            model.NamedSessions =
                (namedSession ?? new NamedSession[0]).Select(s => new KeyValuePair<string, string>(s.Id, s.EntityName)).ToArray();

            return this.View(model);
        }

        /// <summary>
        /// The DescribeRuleOrFlow.
        /// </summary>
        /// <param name="apiModel">
        /// The api model.
        /// </param>
        /// <returns>
        /// The <see cref="ActionResult"/>.
        /// </returns>
        [Authorize]
        public ActionResult DescribeRuleOrFlow(ViewIntegrationDetailsModel apiModel)
        {
            if (apiModel == null)
            {
                throw new ArgumentNullException("apiModel");
            }

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            // This runs before anything else reads apiModel, because it can rewrite SessionValue
            // and AuthId, which are copied into the result at the end. For NamedSession it
            // prefixes SessionValue in place.
            this.SetAuthenticationParam(userContext, apiModel);
            // The encoded angle-bracket forms are passed only on the XML path, so that sample XML
            // can be shown as text in the partial view.
            string encodedLessThanSign = HttpUtility.HtmlEncode('<');
            string encodedGreaterThanSign = HttpUtility.HtmlEncode('>');
            string encodedLessThanSlashSign = HttpUtility.HtmlEncode("</");

            var instanceName = GetInstanceName();
            var configurationStorageServiceClient = ServiceHolder.ConfigurationStorageService;
            // When no EntityId is posted, the registration is found by folder id and element name
            // instead.
            var elementRegistration = string.IsNullOrWhiteSpace(apiModel.EntityId) ? this.GetElementRegistrationByFolderIdAndElementName(apiModel.FolderId, apiModel.ElementName) : configurationStorageServiceClient.GetByID(userContext, apiModel.EntityId);
            if (elementRegistration == null)
            {
                throw new Exception("Elementregistration not found.");
            }

            // The name here comes from Name, whereas ViewIntegrationDetails uses EntityName.
            var model = new DescribeRuleORFlowModel { ElementName = elementRegistration.Name };
            // Uses the same priority as ViewIntegrationDetails but has no BRMSPackage step. A
            // registration whose only listed attribute is BRMSPackage therefore keeps the default
            // ElementType.
            if (elementRegistration.ElementAttribute != null && elementRegistration.ElementAttribute.Any())
            {
                if (elementRegistration.ElementAttribute.Contains(ElementType.DecisionFlow))
                {
                    model.ElementType = ElementType.DecisionFlow;
                }
                else if (elementRegistration.ElementAttribute.Contains(ElementType.Report))
                {
                    model.ElementType = ElementType.Report;
                }
                else if (elementRegistration.ElementAttribute.Contains(ElementType.Component))
                {
                    model.ElementType = ElementType.Component;
                }
                else if (elementRegistration.ElementAttribute.Contains(ElementType.Type))
                {
                    model.ElementType = ElementType.Type;
                }
            }
            
            if (apiModel.ServiceApiDisplayType == DisplayType.REST)
            {
                // REST display: the REST flag and parameter list are taken from the registration.
                // Report example query parameters are fetched only when the element is a report.
                model.AllowRestAPICall = elementRegistration.AllowRESTAPICalls;
                model.ParametersAndTypes = this.GetParameters(elementRegistration, false);
                if (model.ElementType == ElementType.Report)
                {
                    model.OptionalParameters =
                        ServiceHolder.ReportService.GetReportExampleQueryParameters(
                            userContext,
                            elementRegistration.ComponentRegistrationId);
                }

                string referBy = this.GetReferByParam(apiModel);
                var elementInputTypeDescription =
                    configurationStorageServiceClient.GetElementInputTypeDescription(
                        userContext,
                        elementRegistration.ComponentRegistrationId);
                var elementOutputTypeDescription =
                    configurationStorageServiceClient.GetElementOutputTypeDescription(
                        userContext,
                        elementRegistration.ComponentRegistrationId);

                // A null input description is replaced by an empty one, so the URL builders below
                // always receive an object.
                elementInputTypeDescription = elementInputTypeDescription ?? new ElementInputTypeDescription();
                if (elementInputTypeDescription.TypeDescription != null)
                {
                    // IsComplex is true when any input parameter is a complex type. It keeps its
                    // default when there is no type description.
                    model.IsComplex = elementInputTypeDescription.TypeDescription.Any(s => s.IsComplexType);
                }

                // Only XML and JSON fill InputString and OutputString; any other option leaves
                // both unset. XML passes the encoded markers, while JSON passes nulls for them.
                switch (apiModel.SelectedRestData)
                {
                    case RestDataOption.XML:
                        model.InputString = GetXml(elementInputTypeDescription.TypeDescription, encodedLessThanSign, encodedGreaterThanSign, encodedLessThanSlashSign, apiModel);
                        model.OutputString = this.GetOutcomeSenarios(
                            elementOutputTypeDescription,
                            model.ElementType,
                            apiModel.SelectedRestData,
                            encodedLessThanSign, encodedGreaterThanSign, encodedLessThanSlashSign);
                        break;
                    case RestDataOption.JSON:
                        model.InputString = GetJsonString(elementInputTypeDescription.TypeDescription, apiModel);
                        model.OutputString = this.GetOutcomeSenarios(elementOutputTypeDescription, model.ElementType, apiModel.SelectedRestData, null, null, null);
                        break;
                }

                // The same non-post URL is stored as AuthUrl when the credential is AuthId and as
                // GetUrl otherwise. PostUrl is always built with the post flag set.
                if (apiModel.Credential != Credential.AuthId)
                {
                    model.GetUrl = this.GetUrlByDataDescriptions(elementInputTypeDescription, referBy, false, apiModel);
                }
                else
                {
                    model.AuthUrl = this.GetUrlByDataDescriptions(elementInputTypeDescription, referBy, false, apiModel);
                }

                model.PostUrl = this.GetUrlByDataDescriptions(
                    elementInputTypeDescription,
                    referBy,
                    true,
                    apiModel);

                // Report example parameters are appended to GetUrl with '&'. For example,
                // "...?ReportId=7" with ["a=1","b=2"] becomes "...?ReportId=7&a=1&b=2".
                if (model.ElementType == ElementType.Report && model.OptionalParameters != null && model.OptionalParameters.Length > 0)
                {
                    model.GetUrl += "&" + string.Join("&", model.OptionalParameters);
                }
            }
            else
            {
                // Outside REST, only the Javascript display type fills the parameter JSON, the
                // parameter list and the report example parameters.
                if (apiModel.ServiceApiDisplayType == DisplayType.Javascript)
                {
                    var returnInfo =
                        configurationStorageServiceClient.GetElementInputTypeDescription(
                            userContext,
                            elementRegistration.ComponentRegistrationId);

                    model.ParameterDisplay = GetJsonByDataDescription(returnInfo.TypeDescription);
                    model.ParametersAndTypes = this.GetParameters(elementRegistration, true);

                    if (model.ElementType == ElementType.Report)
                    {
                        model.OptionalParameters =
                            ServiceHolder.ReportService.GetReportExampleQueryParameters(
                                userContext,
                                elementRegistration.ComponentRegistrationId);
                    }
                }

                // For reports in any non-REST display, the run service URL is
                // "{base}/{instance}/{generated service}". For example, base B, instance inst and
                // service Svc give "B/inst/Svc".
                if (elementRegistration.ElementAttribute != null
                    && elementRegistration.ElementAttribute.Contains(ElementType.Report))
                {
                    model.ReportRunServiceURL = string.Format(
                        "{0}/{1}/{2}", GetBaseUri(), instanceName, elementRegistration.GeneratedServiceName);
                }
            }

            // The generated service name and method are exposed only when service generation is on
            // and a name exists.
            if (elementRegistration.ShouldGenerateService && !string.IsNullOrEmpty(elementRegistration.GeneratedServiceName))
            {
                model.GeneratedServiceName = elementRegistration.GeneratedServiceName;
                model.GeneratedServiceMethodName = elementRegistration.GeneratedServiceMethod;
            }

            // The credential fields are echoed back as they now stand on apiModel, so SessionId
            // already carries the named-session prefix.
            model.AllowServiceCall = elementRegistration.ShouldGenerateService;
            model.DisplayType = apiModel.ServiceApiDisplayType;
            model.SelectedRestData = apiModel.SelectedRestData;
            model.Credential = apiModel.Credential;
            model.UserId = apiModel.UserID;
            model.Password = apiModel.Password;
            model.SessionId = apiModel.SessionValue;
            model.AuthId = apiModel.AuthId;
            return this.PartialView("~/Views/Action/DescribeRuleOrFlow.cshtml", model);
        }

        /// <summary>
        /// The DescribeService.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <param name="displayType">
        /// The display type.
        /// </param>
        /// <returns>
        /// The <see cref="ActionResult"/>.
        /// </returns>
        [Authorize]
        public ActionResult DescribeService(
            string name,
            string endpoint,
            DisplayType displayType = DisplayType.Javascript)
        {
            // A null or empty name is rejected with ArgumentNullException before any model is
            // built.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            var model = new DescribeServiceModel(name);
            if (string.IsNullOrEmpty(endpoint))
            {
                // Without an endpoint, the default binding name is derived from the service name.
                // For example, "Orders" becomes "BasicHttpBinding_IOrders".
                endpoint = string.Format("BasicHttpBinding_I{0}", name);
            }

            model.Endpoints = new[] { endpoint };
            model.DisplayType = displayType;
            return this.PartialView("~/Views/Action/DescribeService.cshtml", model);
        }

        /// <summary>
        /// The GenerateRunFlowUrl.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="JsonResult"/>.
        /// </returns>
        [Authorize]
        public JsonResult GenerateRunFlowUrl(CopyUrlModel model)
        {
            // The relative URL is the refer-by fragment, then the credential fragment joined with
            // '&' when present, then the common parameters. For example, ReferBy Id on flow "abc"
            // with Guest gives "?DecisionFlowId=abc&Guest=true" followed by the common parameters.
            // Only the flow variant passes EditingContext.
            string referByParam = this.GetReferByParam(model);
            this.SetAuthenticationParam(ContextHolder.GetCurrentUserContext(), model);

            string relativeUrl = referByParam + (string.IsNullOrEmpty(model.AuthenticationParam) ? string.Empty : "&" + model.AuthenticationParam) + RunPageActionHandler.GetCommonParams(model.UrlDisplayType, model.EditingContext);
            string url = this.FinalUrl(model, relativeUrl);

            if (model.AutoRestartOnComplete)
            {
                // AutoRestart is appended to whatever FinalUrl returned, after all of its layout
                // and size parameters.
                url = string.Format("{0}&AutoRestart={1}", url, true);
            }

            return this.Json(url, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GeneratePageUrl.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="JsonResult"/>.
        /// </returns>
        [Authorize]
        public JsonResult GeneratePageUrl(CopyUrlModel model)
        {
            // Builds the same way as GenerateRunFlowUrl, except that no editing context goes to
            // the common parameters and there is no auto-restart option.
            string referByParam = this.GetReferByParam(model);
            this.SetAuthenticationParam(ContextHolder.GetCurrentUserContext(), model);

            var relativeUrl = referByParam + (string.IsNullOrEmpty(model.AuthenticationParam) ? string.Empty : "&" + model.AuthenticationParam) + RunPageActionHandler.GetCommonParams(model.UrlDisplayType, null);
            var url = this.FinalUrl(model, relativeUrl);
            return this.Json(url, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GenerateReportUrl.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="JsonResult"/>.
        /// </returns>
        [Authorize]
        public JsonResult GenerateReportUrl(CopyUrlModel model)
        {
            // Identical in construction to GeneratePageUrl. Reports differ only later, inside
            // FinalUrl, through the ElementType checks.
            string referByParam = this.GetReferByParam(model);
            this.SetAuthenticationParam(ContextHolder.GetCurrentUserContext(), model);

            string relativeUrl = referByParam + (string.IsNullOrEmpty(model.AuthenticationParam) ? string.Empty : "&" + model.AuthenticationParam) + RunPageActionHandler.GetCommonParams(model.UrlDisplayType, null);
            string url = this.FinalUrl(model, relativeUrl);
            return this.Json(url, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GenerateFolderUrl.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="JsonResult"/>.
        /// </returns>
        [Authorize]
        public JsonResult GenerateFolderUrl(CopyUrlModel model)
        {
            // For a folder, EntityId is the folder id and the element name is empty, so a known
            // folder "Root/Sales" yields "Root/Sales/". An unknown folder yields an empty path.
            bool referByPath = model.ReferBy == ReferBy.Path;
            var elementPath = string.Empty;
            if (referByPath)
            {
                elementPath = this.GetElementFullPath(model.EntityId, string.Empty);
            }

            this.SetAuthenticationParam(ContextHolder.GetCurrentUserContext(), model);

            string relativeUrl = RunPageActionHandler.GetFolderRelativeUrl(model, referByPath, elementPath);
            string url = this.FinalUrl(model, relativeUrl);
            return this.Json(url, JsonRequestBehavior.AllowGet);
        }
        
        #endregion
        /// <summary>
        /// The SetAuthenticationParam.
        /// </summary>
        /// <param name="userContext">
        /// The user context.
        /// </param>
        /// <param name="model">
        /// The model.
        /// </param>
        private void SetAuthenticationParam(AbstractUserContext userContext, BaseIntegrationModel model)
        {
            // Fills AuthenticationParam from the credential kind. With UserId, both user id and
            // password are URL-encoded. With NamedSession, the prefixed session value is not
            // encoded. Guest gets a fixed flag. With AuthId, the current user's id is fetched and
            // encoded. Any other kind leaves the fragment empty, so callers add no '&'.
            switch (model.Credential)
            {
                case Credential.UserId:
                    model.AuthenticationParam = string.Format(
                        "userid={0}&password={1}", HttpUtility.UrlEncode(model.UserID), HttpUtility.UrlEncode(model.Password));
                    break;

                case Credential.NamedSession:
                    // The prefix is written back into SessionValue itself, so the value echoed to
                    // the view carries it too. Calling this twice on one model would prefix it
                    // twice.
                    model.SessionValue = NAMED_SESSION_VALUE_PREFIX + model.SessionValue;
                    model.AuthenticationParam = string.Format("sessionid={0}", model.SessionValue);
                    break;

                case Credential.Guest:
                    model.AuthenticationParam = "Guest=true";
                    break;
                case Credential.AuthId:
                    // AuthId always comes from the account service for the current user; any
                    // posted AuthId is overwritten.
                    model.AuthId = ServiceHolder.AccountService.GetAuthenticationId(userContext);
                    model.AuthenticationParam = string.Format("authId={0}", HttpUtility.UrlEncode(model.AuthId));
                    break;

                default:
                    model.AuthenticationParam = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// The GetReferByParam.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetReferByParam(BaseIntegrationModel model)
        {
            // The query key is the ElementType enum name followed by Id, Path or Alias. For
            // example, Report by path "Root/Sales/Q1" gives "?ReportPath=Root%2fSales%2fQ1", since
            // UrlEncode also encodes '/'. An unknown ReferBy returns an empty string, so the URL
            // then has no '?'.
            switch (model.ReferBy)
            {
                case ReferBy.Id:
                    return string.Format("?{0}Id={1}", model.ElementType, HttpUtility.UrlEncode(model.EntityId));
                case ReferBy.Path:
                    string path = this.GetElementFullPath(model.FolderId, model.ElementName);
                    return string.Format("?{0}Path={1}", model.ElementType, HttpUtility.UrlEncode(path));
                case ReferBy.Alias:
                    return string.Format("?{0}Alias={1}", model.ElementType, HttpUtility.UrlEncode(model.Alias));
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The GetElementFullPath.
        /// </summary>
        /// <param name="folderId">
        /// The folder id.
        /// </param>
        /// <param name="elementName">
        /// The element name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetElementFullPath(string folderId, string elementName)
        {
            // Joins the folder's full path and the element name with '/'. For example,
            // "Root/Sales" and "Q1" give "Root/Sales/Q1". If the folder is not found, the bare
            // element name is returned.
            var folderDetail = ServiceHolder.FolderService.GetByID(ContextHolder.GetCurrentUserContext(), folderId);
            if (folderDetail != null)
            {
                return string.Format("{0}/{1}", folderDetail.FullPath, elementName);
            }

            return elementName;
        }

        /// <summary>
        /// The FinalUrl.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="relativeUrl">
        /// The relative url.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string FinalUrl(CopyUrlModel model, string relativeUrl)
        {
            // Includes the root url and the instance name.
            String url = this.GetBaseUriWithInstanceName();
            // The display identifier, a '/', then the relative URL follow the base. For example,
            // base "B/inst" with HTML gives "B/inst/H/?DecisionFlowId=abc...".
            url += GetUrlIdentifier(model.UrlDisplayType);
            url = string.Format("{0}/{1}", url, relativeUrl);
            // Mobile links skip every layout parameter: location, chrome, background and border.
            if (model.UrlDisplayType != UrlDisplayType.Mobile)
            {
                // Location is added for everything except reports and folders.
                if (model.ElementType != ElementType.Report && !model.IsFolder)
                {
                    url = string.Format("{0}&Location={1}", url, model.Location);
                }

                // For flows, reports and packages, Chrome is derived from ShowSmallTopBar; all
                // other types pass model.Chrome through unchanged.
                if (model.ElementType == ElementType.DecisionFlow || model.ElementType == ElementType.Report || model.ElementType == ElementType.BRMSPackage)
                {
                    url = string.Format("{0}&Chrome={1}", url, model.ShowSmallTopBar ? ChromeSetting.Visible : ChromeSetting.Hidden);
                }
                else
                {
                    url = string.Format("{0}&Chrome={1}", url, model.Chrome);
                }

                // Background and Border appear only when true. A false value is expressed by
                // leaving the parameter out.
                if (model.Background)
                {
                    url = string.Format("{0}&Background={1}", url, true);
                }

                if (model.Border)
                {
                    url = string.Format("{0}&Border={1}", url, true);
                }
            }

            string style;
            // Only the "Website" embed type is handled here. It returns embed markup around the
            // URL and skips the SizeX/SizeY parameters below. Any other EmbedType falls through to
            // a plain URL.
            switch (model.EmbedType)
            {
                case "Website":
                    style = string.Empty;
                    if (model.UrlDisplayType != UrlDisplayType.Mobile && !model.IsFolder)
                    {
                        // With a specified size that is not maximized, pixel height and width are
                        // formatted with the invariant culture, so decimals use '.'. For example,
                        // 300 and 400 give "height:300px; width:400px;". A location other than the
                        // default or TopLeft adds its own positioning style.
                        if (model.SelectedSizeType == "Specify" && model.Location != DisplayLocation.Maximized)
                        {
                            style = string.Format(System.Globalization.CultureInfo.InvariantCulture, "height:{0}px; width:{1}px;", model.Height, model.Width);
                            if (model.Location != default(DisplayLocation) && model.Location != DisplayLocation.TopLeft)
                            {
                                style += this.GetStyleForLocation(model.Location);
                            }
                        }
                        else if (model.SelectedSizeType == "Maximum" || (model.SelectedSizeType == "Specify" && model.Location == DisplayLocation.Maximized))
                        {
                            style = "height:100%; width:100%;";
                        }
                    }

                    // Folders and reports always fill the frame, overriding whatever size was
                    // chosen above.
                    if (model.IsFolder || model.ElementType == ElementType.Report)
                    {
                        style = "height:100%; width:100%;";
                    }

                    url = string.Format("<embed src=\"{0}\" style=\"{1}\"></embed>", url, style);
                    return url;
            }

            // For a plain URL, a specified size adds "&SizeX={Width}&SizeY={Height}", width first,
            // while Maximum adds 100% for both. Mobile links never get a size.
            if (model.UrlDisplayType != UrlDisplayType.Mobile && model.SelectedSizeType == "Specify")
            {
                url = string.Format("{0}&SizeX={1}&SizeY={2}", url, model.Width, model.Height);
            }
            else if (model.UrlDisplayType != UrlDisplayType.Mobile && model.SelectedSizeType == "Maximum")
            {
                url += "&SizeX=100%&SizeY=100%";
            }

            return url;
        }

        /// <summary>
        /// The GetBaseUriWithInstanceName.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetBaseUriWithInstanceName()
        {
            // The instance name and a '/' are appended only when the name is non-empty. For
            // example, "B" and "inst" give "B/inst", while an empty name leaves "B".
            string url = Host.Helpers.Helpers.GetBaseUri();
            string instanceName = this.GetInstanceName();
            if (!string.IsNullOrEmpty(instanceName))
            {
                url = url + @"/" + instanceName;
            }

            return url;
        }

        /// <summary>
        /// The GetUrlIdentifier.
        /// </summary>
        /// <param name="displayType">
        /// The display type.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetUrlIdentifier(UrlDisplayType displayType)
        {
            // An unknown display type yields an empty identifier, so FinalUrl places the '/'
            // directly after the base URI.
            switch (displayType)
            {
                case UrlDisplayType.Silverlight:
                    return "/SL";
                case UrlDisplayType.HTML:
                    return "/H";
                case UrlDisplayType.Mobile:
                    return "/M";
                case UrlDisplayType.Tablet:
                    return "/T";
                case UrlDisplayType.NoSL:
                    return "/NoSL";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds "{base}/{instance}/PostDataToFlow/{path}" from the element's folder path and
        /// name. When the path is empty, the URL ends in the trailing slash.
        /// </summary>
        private string GetPostToFlowUrl(string folderId, string elementName)
        {
            string url = this.GetBaseUriWithInstanceName();
            string path = this.GetElementFullPath(folderId, elementName);
            // Uri.EscapeUriString leaves '/' untouched, so the folder segments stay as real path
            // segments. GetReferByParam, by contrast, encodes the whole path into one query value.
            return url + "/PostDataToFlow/" + (!string.IsNullOrEmpty(path) ? Uri.EscapeUriString(path) : string.Empty);
        }
    }
}

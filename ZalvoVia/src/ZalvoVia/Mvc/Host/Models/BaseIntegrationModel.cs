/*
 * Holds the settings shared by the integration pages as plain get/set properties over private
 * fields, with no validation, so every value assigned is stored as is. Fixed string arrays and
 * enum-derived arrays list the choices a form can offer, while the matching properties hold the
 * chosen value. Unset members keep their defaults: null for strings and arrays, false for flags, 0
 * for sizes and the zero value for enums. CopyUrlModel and ViewIntegrationDetailsModel derive from
 * it. RunPageActionHandler reads EntityId, EnablePageSelection, DisplayPage, AuthenticationParam
 * and UrlDisplayType from it to build a query string.
 */
using Welnotec.Core;
using System;
using System.Collections.Generic;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class BaseIntegrationModel
    {
        /// <summary>
        /// Sent as the FolderId query value when RunPageActionHandler builds a URL that does not
        /// refer to the folder by path.
        /// </summary>
        private string entityId;

        public string EntityId
        {
            get { return entityId; }
            set { entityId = value; }
        }

        private string elementName;

        public string ElementName
        {
            get { return elementName; }
            set { elementName = value; }
        }

        private TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType elementType;

        public TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        private string folderId;

        public string FolderId
        {
            get { return folderId; }
            set { folderId = value; }
        }

        /// <summary>
        /// Appended to built URLs after an ampersand without encoding, so it has to be a ready
        /// query fragment such as key=value. A null or empty value adds nothing.
        /// </summary>
        private string authenticationParam;

        public string AuthenticationParam
        {
            get { return authenticationParam; }
            set { authenticationParam = value; }
        }

        private string userId;

        public string UserID
        {
            get { return userId; }
            set { userId = value; }
        }

        private string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string authId;

        public string AuthId
        {
            get { return authId; }
            set { authId = value; }
        }

        /// <summary>
        /// This is a public field rather than a property, and each model instance gets its own
        /// three-element array. Nothing ties EmbedType to these strings, since its setter accepts
        /// any value.
        /// </summary>
        public string[] EmbedTypeOptions = new string[3] { "Sharepoint", "Website", "Direct url" };

        private string embedType;

        public string EmbedType
        {
            get { return embedType; }
            set { embedType = value; }
        }

        /// <summary>
        /// Same pattern for SelectedSizeType: three fixed choices that its setter does not check.
        /// </summary>
        public string[] SizeOptions = new string[3] { "Auto", "Specify", "Maximum" };

        private string selectedSizeType;

        public string SelectedSizeType
        {
            get { return selectedSizeType; }
            set { selectedSizeType = value; }
        }

        private ReferBy referBy;

        public ReferBy ReferBy
        {
            get { return referBy; }
            set { referBy = value; }
        }

        /// <summary>
        /// Enum.GetValues builds a fresh array on each read, sorted by underlying value, so a view
        /// can iterate it but changes made to it are not kept.
        /// </summary>
        public ReferBy[] ReferByOptions { get { return Enum.GetValues(typeof(ReferBy)) as ReferBy[]; } }

        private DisplayLocation location;

        public DisplayLocation Location
        {
            get { return location; }
            set { location = value; }
        }

        private bool background;

        public bool Background
        {
            get { return background; }
            set { background = value; }
        }

        private bool border;

        public bool Border
        {
            get { return border; }
            set { border = value; }
        }

        private ChromeSetting chrome;

        public ChromeSetting Chrome
        {
            get { return chrome; }
            set { chrome = value; }
        }

        /// <summary>
        /// Height and Width default to 0, and nothing here links them to SelectedSizeType.
        /// </summary>
        private double height;

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        private double width;

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private string alias;

        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        private string editingContext;

        public string EditingContext
        {
            get { return editingContext; }
            set { editingContext = value; }
        }

        private bool autoRestartOnComplete;

        public bool AutoRestartOnComplete
        {
            get { return autoRestartOnComplete; }
            set { autoRestartOnComplete = value; }
        }

        private bool showSmallTopBar;

        public bool ShowSmallTopBar
        {
            get { return showSmallTopBar; }
            set { showSmallTopBar = value; }
        }

        /// <summary>
        /// Null until assigned. A KeyValuePair array keeps the given order and allows duplicate
        /// keys.
        /// </summary>
        private KeyValuePair<string, string>[] namedSessions;

        public KeyValuePair<string, string>[] NamedSessions
        {
            get { return namedSessions; }
            set { namedSessions = value; }
        }

        private string sessionValue;

        public string SessionValue
        {
            get { return sessionValue; }
            set { sessionValue = value; }
        }

        private Credential credential;

        public Credential Credential
        {
            get { return credential; }
            set { credential = value; }
        }

        /// <summary>
        /// Built the same way as ReferByOptions, as a new array on each read.
        /// </summary>
        public Credential[] CredentialOptions { get { return Enum.GetValues(typeof(Credential)) as Credential[]; } }

        /// <summary>
        /// RunPageActionHandler.GetCommonParams adds ForceFormat=true to the URL for any value
        /// other than UrlDisplayType.Auto.
        /// </summary>
        private UrlDisplayType urlDisplayType;

        public UrlDisplayType UrlDisplayType
        {
            get { return urlDisplayType; }
            set { urlDisplayType = value; }
        }

        public UrlDisplayType[] UrlDisplayTypeOptions { get { return Enum.GetValues(typeof(UrlDisplayType)) as UrlDisplayType[]; } }

        private bool isFolder;

        public bool IsFolder
        {
            get { return isFolder; }
            set { isFolder = value; }
        }

        /// <summary>
        /// When true, GetFolderRelativeUrl appends DisplayPage as the PageName parameter. A null
        /// DisplayPage then gives an empty PageName value.
        /// </summary>
        private bool enablePageSelection;

        public bool EnablePageSelection
        {
            get { return enablePageSelection; }
            set { enablePageSelection = value; }
        }

        private string displayPage;

        public string DisplayPage
        {
            get { return displayPage; }
            set { displayPage = value; }
        }
    }
}

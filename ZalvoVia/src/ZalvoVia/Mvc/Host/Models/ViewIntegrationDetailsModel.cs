/*
 * Extends the shared integration model with the settings shown on an integration's detail view.
 * These cover the run mode, the post-to-flow URL and method, the service endpoint and display
 * type, the chosen REST data format, the folder's pages and steps, and a theme path. As in the
 * base class, every property is a plain stored value. The option arrays only list choices, which
 * the setters do not enforce.
 */
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Core;
using System;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ViewIntegrationDetailsModel : BaseIntegrationModel
    {
        /// <summary>
        /// Per-instance public fields. RunAs and PostToFlowMethod accept strings outside these
        /// lists.
        /// </summary>
        public string[] RunAsOptions = new string[2] { "Service", "UI/Form" };

        private string runAs;

        public string RunAs
        {
            get { return runAs; }
            set { runAs = value; }
        }

        public string[] PostToFlowMethodOptions = new string[2] { "GET", "POST" };

        private string postToFlowUrl;

        public string PostToFlowUrl
        {
            get { return postToFlowUrl; }
            set { postToFlowUrl = value; }
        }

        private string postToFlowMethod;

        public string PostToFlowMethod
        {
            get { return postToFlowMethod; }
            set { postToFlowMethod = value; }
        }

        private string endPoint;

        public string EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }

        private DisplayType serivceApiDisplayType;

        public DisplayType ServiceApiDisplayType
        {
            get { return serivceApiDisplayType; }
            set { serivceApiDisplayType = value; }
        }

        /// <summary>
        /// Builds a new three-element array on every read. The report variant drops Raw and adds
        /// CSV, Excel, Pdf and Html. IsReport is a separate flag, and nothing here picks between
        /// the two lists.
        /// </summary>
        public RestDataOption[] RestDataOptions
        {
            get
            {
                return new RestDataOption[]
                {
                    RestDataOption.Default,
                    RestDataOption.JSON,
                    RestDataOption.Raw
                };
            }
        }

        /// <summary>
        /// A new array on each read, sorted by underlying value.
        /// </summary>
        public DisplayType[] ServiceApiDisplayTypeOptions { get { return Enum.GetValues(typeof(DisplayType)) as DisplayType[]; } }

        private SilverlightPortalPage[] pagesForFolder;

        public SilverlightPortalPage[] PagesForFolder
        {
            get { return pagesForFolder; }
            set { pagesForFolder = value; }
        }

        private bool isReport;

        public bool IsReport
        {
            get { return isReport; }
            set { isReport = value; }
        }

        private bool isPostToFlowBehavior;

        public bool IsPostToFlowBehavior
        {
            get { return isPostToFlowBehavior; }
            set { isPostToFlowBehavior = value; }
        }

        /// <summary>
        /// Six formats in a fixed order, rebuilt on each read. SelectedRestData is not checked
        /// against either list.
        /// </summary>
        public RestDataOption[] RestDataOptionsForReport
        {
            get
            {
                return new RestDataOption[]
                {
                    RestDataOption.Default,
                    RestDataOption.JSON,
                    RestDataOption.CSV,
                    RestDataOption.Excel,
                    RestDataOption.Pdf,
                    RestDataOption.Html
                };
            }
        }

        private RestDataOption selectedRestData;

        public RestDataOption SelectedRestData
        {
            get { return selectedRestData; }
            set { selectedRestData = value; }
        }
        
        private bool shouldGenerateService;

        public bool ShouldGenerateService
        {
            get { return shouldGenerateService; }
            set { shouldGenerateService = value; }
        }

        private bool areRestApiCallsAllowed;

        public bool AreRestApiCallsAllowed
        {
            get { return areRestApiCallsAllowed; }
            set { areRestApiCallsAllowed = value; }
        }
        
        
        /// <summary>
        /// Backing field for the Options property.
        /// </summary>
        private string option;

        public string Options
        {
            get { return option; }
            set { option = value; }
        }

        private string themeFilePath;

        public string ThemeFilePath
        {
            get { return themeFilePath; }
            set { themeFilePath = value; }
        }

        private StepInfo[] stepInfos;

        public StepInfo[] StepInfos
        {
            get { return stepInfos; }
            set { stepInfos = value; }
        }
    }
}

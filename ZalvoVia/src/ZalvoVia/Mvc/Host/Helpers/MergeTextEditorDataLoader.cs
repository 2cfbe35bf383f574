/*
 * Supplies data descriptions for a rule-editing session to the text merge editor and answers
 * requests for dynamic merge categories and data nodes. The root descriptions are fetched from the
 * rule edit service and remembered. The dynamic tree queries then pass them to the text merge
 * service, which loads the root on first use if it is not yet cached.
 */
using System;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Security;


namespace ZalvoVia.Mvc.Host.Helpers
{
    public class MergeTextEditorDataLoader : AbstractDataDescriptionsLoader, IMergeDynamicDataLoader
    {
        #region Data Description Loader

        /// <summary>
        /// Identifies the rule-editing session whose data descriptions are loaded. It is set once,
        /// in the constructor.
        /// </summary>
        private string sessionId;
        private DataDescription[] rootDataDescriptions;

        public MergeTextEditorDataLoader(string sessionId)
        {
            this.sessionId = sessionId;
        }

        public override DataDescription[] LoadDataDescriptions(string path)
        {
            RuleEditServiceClient ruleEditServiceClient = new RuleEditServiceClient();
            // A null, empty or whitespace path loads the top-level descriptions, and any other
            // path loads the sub-descriptions below it. A new service client is created on each
            // call.
            DataDescription[] descriptions = String.IsNullOrWhiteSpace(path) ? ruleEditServiceClient.GetDataDescriptions(ContextHolder.GetCurrentUserContext(), sessionId) :
                                                          ruleEditServiceClient.GetSubDataDescriptions(ContextHolder.GetCurrentUserContext(), sessionId, path);

            // Cache root data descriptions.
            if (path == string.Empty)
                rootDataDescriptions = descriptions;

            return descriptions;
        }

        public override bool IsLoadingAsync
        {
            get
            {
                return true;
            }
        }

        #endregion // Data Description Loader


        #region Dynamic Data Loader

        /// <summary>
        /// Loads the root descriptions lazily, and reuses them if LoadDataDescriptions was already
        /// called with an empty path.
        /// </summary>
        private DataDescription[] RootDataDescriptions
        {
            get
            {
                return rootDataDescriptions ?? (rootDataDescriptions = LoadDataDescriptions(string.Empty));
            }
        }

        /// <summary>
        /// The current root descriptions are sent with every dynamic data request, together with
        /// the path.
        /// </summary>
        string[] IMergeDynamicDataLoader.LoadDynamicData(string path)
        {
            return new TorveNor.Design.Text.TextMergeServiceClient().GetDynamicTreeDataNodes(ContextHolder.GetCurrentUserContext(), path, this.RootDataDescriptions);
        }

        string[] IMergeDynamicDataLoader.LoadDynamicCategories(string path)
        {
            return new TorveNor.Design.Text.TextMergeServiceClient().GetDynamicTreeCategories(ContextHolder.GetCurrentUserContext(), path, this.RootDataDescriptions);
        }

        #endregion // Dynamic Data Loader

    }
}

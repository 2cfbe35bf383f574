/*
 * Holds a page id, its folder id and a free-form per-page data dictionary. The user context is
 * read from SilverServices on each access rather than stored.
 */
using System.Collections.Generic;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Silverlight.UI.Core;
using TorveNor.SL;
using System.Windows;

namespace Decisions.Silverlight.UI.Forms
{
    public sealed class PageContext
    {
        public string PageId { get; private set; }
        public string FolderId { get; private set; }
        public Dictionary<string, object> Data { get; private set; }

        public PageContext(string pageId, string folderId)
        {
            this.PageId = pageId;
            this.FolderId = folderId;
            // Data starts empty for callers to fill; the setter is private, so the dictionary
            // instance is fixed.
            this.Data = new Dictionary<string, object>();
        }

        public AbstractUserContext UserContext
        {
            get
            {
                return SilverServices.Context;
            }
        }
    }
}

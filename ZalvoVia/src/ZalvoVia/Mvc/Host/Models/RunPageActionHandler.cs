/*
 * Builds the query string for a folder URL from a CopyUrlModel and adds display options through
 * GetCommonParams.
 */
using ZalvoVia.Mvc.Host.Models;
using Welnotec.Core;
using System;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class RunPageActionHandler
    {
        public static string GetFolderRelativeUrl(CopyUrlModel model, bool referByPath, string fullPath)
        {
            string folderUrl = string.Empty;

            // Referring by path uses the caller's fullPath, otherwise the model's EntityId. For
            // example, fullPath 'A B' gives '?FolderPath=A+B'.
            if (referByPath)
            {
                folderUrl = "?FolderPath=" + HttpUtility.UrlEncode(fullPath);
            }
            else
            {
                folderUrl = "?FolderId=" + HttpUtility.UrlEncode(model.EntityId);
            }

            if (model.EnablePageSelection)
                folderUrl = folderUrl + "&PageName=" + HttpUtility.UrlEncode(model.DisplayPage);

            if (!String.IsNullOrEmpty(model.AuthenticationParam))
                folderUrl = folderUrl + "&" + model.AuthenticationParam;

            // editingContext is not passed here, so this call can only add ForceFormat.
            folderUrl += GetCommonParams(model.UrlDisplayType);

            return folderUrl;
        }

        public static string GetCommonParams(UrlDisplayType displayType, string editingContext = null)
        {
            string url = string.Empty;

            if (!String.IsNullOrEmpty(editingContext))
                url = url + "&editingContext=" + HttpUtility.UrlEncode(editingContext);

            // Any display type other than Auto adds ForceFormat=true; Auto adds nothing.
            if (displayType != UrlDisplayType.Auto)
                url = url + "&ForceFormat=true";

            return url;
        }


    }
}

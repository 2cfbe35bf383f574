using System;
using System.IO;
using System.Web;
using TorveNor.Data.DataTypes;

namespace ZalvoVia.Mvc.Host.Helpers
{
    /// <summary>The file an action's upload sent, kept in the user's session under the action until the action runs.</summary>
    public static class ActionUploadFileHelper
    {
        private static string Key(string actionUniqueId) { return "ActionUploadFile_" + actionUniqueId; }

        public static void Upload(string actionUniqueId, string fileName, Stream stream)
        {
            MemoryStream contents = new MemoryStream();
            stream.CopyTo(contents);
            HttpContext.Current.Session[Key(actionUniqueId)] = new FileData(fileName, contents.ToArray());
        }

        /// <summary>The uploaded file, taken out of the session; contents sent base64-encoded (after any "data:...," prefix) replace the uploaded ones.</summary>
        public static FileData GetUploadedFile(string actionUniqueId, string base64EncodedFile)
        {
            FileData file = HttpContext.Current.Session[Key(actionUniqueId)] as FileData;
            HttpContext.Current.Session.Remove(Key(actionUniqueId));
            if (file == null)
                throw new Exception("No file was uploaded for the action " + actionUniqueId);
            if (!string.IsNullOrEmpty(base64EncodedFile))
                file = new FileData(file.FileName, Convert.FromBase64String(base64EncodedFile.Substring(base64EncodedFile.IndexOf(',') + 1)));
            return file;
        }
    }
}

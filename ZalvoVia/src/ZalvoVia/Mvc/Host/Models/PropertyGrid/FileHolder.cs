/*
 * Stores objects in the current HTTP session under ids the caller gives or the code generates, so
 * every method needs HttpContext.Current with a session.
 */
using System;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid {

  public class FileHolder {

    /// <summary>
    /// Reads and removes in one step, so a second call with the same id finds nothing.
    /// </summary>
    public static object GetFileAndRemoveFromSession(string id) {
      object file = GetFromSession(id);
      RemoveFromSession(id);
      return file;
    }

    /// <summary>
    /// Returns null and stores nothing when file is null or uniqueId is empty. Otherwise it removes
    /// any existing entry, stores the object under uniqueId and returns that id.
    /// </summary>
    public static String SaveOrUpdate(object file, string uniqueId) {
      if (file != null && !string.IsNullOrEmpty(uniqueId)) {
        object fileData = GetFromSession(uniqueId);
        if (fileData == null){
          return StorInSession(file, uniqueId);
        }else{
          RemoveFromSession(uniqueId);
          return StorInSession(file, uniqueId);
        }
      }
      return null;
    }
    /// <summary>
    /// An empty id is replaced by a new GUID, which the caller must keep to read the entry back.
    /// </summary>
    public static string StorInSession(object fileData, string uniqueId = ""){
      var sessionUniqueId = string.IsNullOrEmpty(uniqueId) ? Guid.NewGuid().ToString() : uniqueId;
      HttpContext.Current.Session[sessionUniqueId] = fileData;
      return sessionUniqueId;
    }
	  public static Object GetFromSession(string id) {
		  return HttpContext.Current.Session[id];
	  }
	  public static void RemoveFromSession(string uniqueId) {
		  HttpContext.Current.Session.Remove(uniqueId);
	  }
  }
}

/*
 * Keeps two static registries for property-grid editing. One is a lock-guarded dictionary of plain
 * objects; the other is a time-bound cache of IContextProvider instances. Both use keys made of
 * DYNAMIC_CONTEXT_ID followed by an editing context id or a new GUID. Registration returns the
 * full key, and later calls pass that key to look up the provider and hand edits, validation,
 * reordering and snapshots to it. The object unregister method takes the bare id and adds the
 * prefix itself, while lookups take the full key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid {
  public class DynamicObjectContextProvider {
    public static Dictionary<string, object> DynamicObjectHolderDictionary = new Dictionary<string, object>();
    /// <summary>
    /// Entries are held in a cache built with two-hour settings for both constructor arguments.
    /// </summary>
    private static TimeBoundCache<string, IContextProvider> providerHolderDictionary = new TimeBoundCache<string, IContextProvider>(TimeSpan.FromHours(2), TimeSpan.FromHours(2));

    internal static readonly object dynamicObjLocker = new object();

    public const string DYNAMIC_CONTEXT_ID = "DynamicContextID_";
    /// <summary>
    /// A blank id gets a fresh GUID. An existing entry under the same key is replaced, so
    /// registering an id again swaps the object.
    /// </summary>
    public static string RegisterDynamicObjectContext(object obj, string editingContextId) {
      string key = string.Empty;
      if (String.IsNullOrWhiteSpace(editingContextId))
      {
        key = string.Format("{0}{1}", DYNAMIC_CONTEXT_ID, Guid.NewGuid().ToString());
      }
      else
      {
        key = string.Format("{0}{1}", DYNAMIC_CONTEXT_ID, editingContextId);
      }

      lock (dynamicObjLocker) {
        if (DynamicObjectHolderDictionary.ContainsKey(key))
          DynamicObjectHolderDictionary.Remove(key);
        DynamicObjectHolderDictionary.Add(key, obj);
      }

      return key;
    }
    public static void UnRegisterDynamicObjectContext(string editingContextId) {
      lock (dynamicObjLocker) {
        DynamicObjectHolderDictionary.Remove(string.Format("{0}{1}", DYNAMIC_CONTEXT_ID, editingContextId));
      }
    }
    /// <summary>
    /// Expects the full prefixed key that RegisterDynamicObjectContext returns; an unknown key
    /// gives null.
    /// </summary>
    public static object GetRegisteredObject(string dynamicEditingContextID) {
      lock (dynamicObjLocker) {
        if (DynamicObjectHolderDictionary.ContainsKey(dynamicEditingContextID)) {
          return DynamicObjectHolderDictionary[dynamicEditingContextID];
        }
      }
      return null;
    }
    /// <summary>
    /// The property name is the second comma-separated part of path, so "x,Name" sets Name. The
    /// string is converted to that property's type with Convert.ChangeType. Nothing happens when
    /// the object is missing or path or value is blank.
    /// </summary>
    public static void SetDynamicContextValue(string dynamicEditingContextID, string path, string value) {
      var registedObj = GetRegisteredObject(dynamicEditingContextID);
      if (registedObj != null && !string.IsNullOrWhiteSpace(path) && !string.IsNullOrWhiteSpace(value)) {

        PropertyInfo prop = registedObj.GetType().GetProperty(path.Split(',')[1]);
        object convertedValue = Convert.ChangeType(value, prop.PropertyType);
        prop.SetValue(registedObj, convertedValue, null);

      }


    }
    /// <summary>
    /// Both helpers throw ArgumentNullException when the lookup yields null, before the action
    /// runs.
    /// </summary>
    private static void Execute(string editingContext, Action<IContextProvider> action) {
      var provider = GetRegisteredProvider(editingContext);
      if (provider == null) throw new ArgumentNullException("provider");
      action(provider);
    }
    /// <summary>
    /// Wraps the action's result in a DataPair under resultKey, and callers read it back from
    /// OutputValue.
    /// </summary>
    private static DataPair Execute<TResult>(string editingContext, string resultKey, Func<IContextProvider, TResult> action) {
      var provider = GetRegisteredProvider(editingContext);
      if (provider == null) throw new ArgumentNullException("provider");
      var result = action(provider);
      return new DataPair(resultKey, result);
    }
    public static void UnRegisterProviderContext(string editingContextId) {
      providerHolderDictionary.Remove(editingContextId);
    }

    /// <summary>
    /// Builds the key from the provider's own ContextID, or a new GUID if that is blank, and writes
    /// it back into ContextID so the provider carries its registry key. A key that already resolves
    /// to a provider throws InvalidOperationException.
    /// </summary>
    public static string RegisterProviderContext(IContextProvider obj)
    {
      var key = string.Format("{0}{1}", DYNAMIC_CONTEXT_ID, string.IsNullOrWhiteSpace(obj.ContextID) ? Guid.NewGuid().ToString() : obj.ContextID);
      if (null != GetRegisteredProvider(key))
      {
        throw new InvalidOperationException("Provider already set.");
      }
      obj.ContextID = key;
      providerHolderDictionary[key] = obj;
      return key;
    }

    /// <summary>
    /// Accepts either a full key or a bare id. "abc" is checked as DYNAMIC_CONTEXT_ID + "abc",
    /// while a string that already starts with the prefix is looked up as is.
    /// </summary>
    public static bool IsRegistered(string contextId) {
      if (string.IsNullOrEmpty(contextId))
      {
        return false;
      }
      else if (contextId.IndexOf(DYNAMIC_CONTEXT_ID, StringComparison.InvariantCulture) == 0)
      {
        return (GetRegisteredProvider(contextId) != null);
      }
      else
      {
        var key = string.Format("{0}{1}", DYNAMIC_CONTEXT_ID, contextId);
        return (GetRegisteredProvider(key) != null);
      }
    }

    public static IContextProvider EditComplete(string editingContextId, EditCompleteType completeType) {
      var provider = GetRegisteredProvider(editingContextId);
      provider.EditComplete(completeType);
      return provider;
    }
    public static IContextProvider GetRegisteredProvider(string dynamicEditingContextID) {
      return providerHolderDictionary[dynamicEditingContextID];
    }
    public static void SetValue(string dynamicEditingContextID, string[] path, object value) {
      Execute(dynamicEditingContextID, p => p.SetValue(path, value));
    }
    /// <summary>
    /// A null path asks for all invalid reasons, and any other path only for those under it. With
    /// no provider, both cases return an empty array.
    /// </summary>
    public static ValidationIssue[] GetValidationIssues(string dynamicEditingContextID, string[] path) {
      var provider = GetRegisteredProvider(dynamicEditingContextID);      
      if (path == null)
          return (provider != null ? provider.GetInvalidReasons() : new ValidationIssue[0]);
      return provider != null ? provider.GetInvalidReasons(path) : new ValidationIssue[0];
    }
    public static void RemoveValue(string editingContext, string[] path, int index) {
      Execute(editingContext, p => p.RemoveValue(path, index));
    }
    public static int MoveValueUp(string editingContext, string[] path, int index) {
      // The provider's move result comes back boxed in the DataPair and is unboxed to int here.
      var result = Execute(editingContext, "result", p => p.MoveValueUp(path, index));
      return (int)result.OutputValue;
    }
    public static int MoveValueDown(string editingContext, string[] path, int index) {
      var result = Execute(editingContext, "result", p => p.MoveValueDown(path, index));
      return (int)result.OutputValue;
    }
    public static ContextProviderNode GetSnapshot(string editingContext) {
      var provider = GetRegisteredProvider(editingContext);
      return Helpers.GetContextProviderNode(provider, new string[0]);
    }
    /// <summary>
    /// Builds a snapshot of the parent path and picks the child named by the last segment, so
    /// ["A","B","C"] snapshots ["A","B"] and returns its child C. An empty path returns the full
    /// snapshot, and a missing child throws InvalidOperationException.
    /// </summary>
    public static ContextProviderNode GetPartialSnapshot(string editingContext, string[] path) {
      if (path == null || path.Length == 0) return DynamicObjectContextProvider.GetSnapshot(editingContext);
      var parentPath = path.Take(path.Length - 1).ToArray();
      var parentNode = Helpers.GetContextProviderNode(DynamicObjectContextProvider.GetRegisteredProvider(editingContext), parentPath);
      var node = (parentNode.Children ?? new ContextProviderNode[0]).FirstOrDefault(c => c.Node.Name == path[path.Length - 1]);
      if (node == null) throw new InvalidOperationException("Node not found.");
      return node;
    }
  }
}

/*
 * Implements the context provider by forwarding each call to the context provider service, passing
 * the shared SilverServices.Context and this provider's editing context id. Property sub-contexts
 * come back as ids and are wrapped in new non-persistent providers. List edits are made on the
 * client: the whole list value is read, changed locally and written back through SetValue.
 * SetValue raises NodeChanged and EditComplete raises AfterEditComplete, each only after its
 * server call returns, so listeners see the state the server already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorveNor.SL;

namespace TorveNor.Design.Properties
{
	/// <summary>
	/// An object edited on the server, reached through the context provider service under its editing context id. A
	/// persistent context stays registered on the server after the edit ends.
	/// </summary>
	public class RemoteContextProvider : IContextProvider
	{
		/// <summary>
		/// The server receives this flag only in EditComplete.
		/// </summary>
		readonly bool persistent;

		public RemoteContextProvider(string contextId, bool persistent)
		{
			ContextId = contextId;
			this.persistent = persistent;
		}

		public string ContextId { get; private set; }

		public event ContextProviderEventHandler NodeChanged;
		public event ContextProviderEditCompleteEventHandler AfterEditComplete;

		public bool IsAsync => true;

		/// <summary>
		/// A new client is made for every call, so no client state carries over from one request to
		/// the next.
		/// </summary>
		static ContextProviderServiceClient Client() => new ContextProviderServiceClient();

		/// <summary>
		/// The root nodes are the children of the empty path.
		/// </summary>
		public ContextNode[] GetRootNodes() => GetChildrenNodes(new string[0]);

		public ContextNode[] GetChildrenNodes(string[] path) => Client().GetChildrenNodes(SilverServices.Context, ContextId, path);

		public ValidationIssue[] GetInvalidReasons() => Client().GetInvalidReasons(SilverServices.Context, ContextId);

		public ObjectEditorInformation GetObjectEditors() => Client().GetObjectEditors(SilverServices.Context, ContextId);

		/// <summary>
		/// A null index asks for the property itself, where the overload below passes a list
		/// position.
		/// </summary>
		public IContextProvider CreateContextForProperty(string[] path) => Sub(Client().CreateContextForProperty(SilverServices.Context, ContextId, path, null));

		public IContextProvider CreateContextForProperty(string[] path, int index) => Sub(Client().CreateContextForProperty(SilverServices.Context, ContextId, path, index));

		public object GetEditorConfigurationValue(string[] path, string key) => Client().GetEditorConfigurationValue(SilverServices.Context, ContextId, path, key);

		public object GetValue(string[] path) => Client().GetValue(SilverServices.Context, ContextId, path);

		public void SetValue(string[] path, object value)
		{
			Client().SetValue(SilverServices.Context, ContextId, path, value);
			// Raised for the written path even when the value did not change; editors watching
			// that path re-read it.
			if (NodeChanged != null)
				NodeChanged(this, new ContextProviderEventArgs(path, null));
		}

		public void EditComplete(EditCompleteType result)
		{
			Client().EditComplete(SilverServices.Context, ContextId, result, persistent);
			if (AfterEditComplete != null)
				AfterEditComplete(this, new ContextProviderEditCompleteEventArgs(result));
		}

		/// <summary>
		/// A second name for ContextId; its setter points this provider at another server context
		/// for every later call.
		/// </summary>
		public string ContextID { get { return ContextId; } set { ContextId = value; } }

		/// <summary>
		/// Issues are matched only by the last path element, so properties with the same name under
		/// different parents share issues; an empty path throws IndexOutOfRangeException.
		/// </summary>
		public ValidationIssue[] GetInvalidReasons(string[] path) => GetInvalidReasons().Where(i => i.ReferenceProperty == path[path.Length - 1]).ToArray();

		/// <summary>
		/// A null list of configuration values gives an empty dictionary; a name that occurs twice
		/// makes ToDictionary throw ArgumentException.
		/// </summary>
		public Dictionary<string, object> GetEditorConfigurationValue(string[] path) =>
			(Client().GetPartialSnapshot(SilverServices.Context, ContextId, path).EditorConfigurationValues ?? new ServiceLayer.Services.ContextData.DataPair[0]).ToDictionary(p => p.Name, p => p.OutputValue);

		/// <summary>
		/// Two server calls: the first adds the item and returns an editing context id, the second
		/// registers an editor for it, and Sub wraps the result.
		/// </summary>
		public IContextProvider AddValueAndCreateContext(string[] path, string itemType) =>
			Sub(Client().RegisterEditor(SilverServices.Context, Client().AddValueAndCreateContext(SilverServices.Context, ContextId, path, itemType)));

		/// <summary>The list property's items are read, changed and set back.</summary>
		public void RemoveValue(string[] path, int index)
		{
			// A null list value reads as empty, so any index then makes RemoveAt throw
			// ArgumentOutOfRangeException.
			List<object> items = Items(path);
			items.RemoveAt(index);
			SetValue(path, items.ToArray());
		}

		public int MoveValueUp(string[] path, int index) => Move(path, index, index - 1);

		public int MoveValueDown(string[] path, int index) => Move(path, index, index + 1);

		int Move(string[] path, int index, int to)
		{
			List<object> items = Items(path);
			// A move past either end writes nothing and returns the old index; for example,
			// MoveValueUp at index 0 gives to = -1 and returns 0.
			if (to < 0 || to >= items.Count) return index;
			object item = items[index];
			items[index] = items[to];
			items[to] = item;
			// Both swapped items are written back in one SetValue, raising NodeChanged once.
			SetValue(path, items.ToArray());
			return to;
		}

		/// <summary>
		/// A null value becomes an empty list; the copy is detached, so changes reach the server
		/// only through SetValue.
		/// </summary>
		List<object> Items(string[] path) => ((IEnumerable)GetValue(path) ?? new object[0]).Cast<object>().ToList();

		/// <summary>A sub-context lives as long as the edit of its parent.</summary>
		RemoteContextProvider Sub(string editingContextId) => string.IsNullOrEmpty(editingContextId) ? null : new RemoteContextProvider(editingContextId, false);
	}
}

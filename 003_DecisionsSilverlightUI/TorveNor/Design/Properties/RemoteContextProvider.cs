using System;
using TorveNor.SL;

namespace TorveNor.Design.Properties
{
	/// <summary>
	/// An object edited on the server, reached through the context provider service under its editing context id. A
	/// persistent context stays registered on the server after the edit ends.
	/// </summary>
	public class RemoteContextProvider : IContextProvider
	{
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

		static ContextProviderServiceClient Client() => new ContextProviderServiceClient();

		public ContextNode[] GetRootNodes() => GetChildrenNodes(new string[0]);

		public ContextNode[] GetChildrenNodes(string[] path) => Client().GetChildrenNodes(SilverServices.Context, ContextId, path);

		public ValidationIssue[] GetInvalidReasons() => Client().GetInvalidReasons(SilverServices.Context, ContextId);

		public ObjectEditorInformation GetObjectEditors() => Client().GetObjectEditors(SilverServices.Context, ContextId);

		public IContextProvider CreateContextForProperty(string[] path) => Sub(Client().CreateContextForProperty(SilverServices.Context, ContextId, path, null));

		public IContextProvider CreateContextForProperty(string[] path, int index) => Sub(Client().CreateContextForProperty(SilverServices.Context, ContextId, path, index));

		public object GetEditorConfigurationValue(string[] path, string key) => Client().GetEditorConfigurationValue(SilverServices.Context, ContextId, path, key);

		public object GetValue(string[] path) => Client().GetValue(SilverServices.Context, ContextId, path);

		public void SetValue(string[] path, object value)
		{
			Client().SetValue(SilverServices.Context, ContextId, path, value);
			if (NodeChanged != null)
				NodeChanged(this, new ContextProviderEventArgs(path, null));
		}

		public void EditComplete(EditCompleteType result)
		{
			Client().EditComplete(SilverServices.Context, ContextId, result, persistent);
			if (AfterEditComplete != null)
				AfterEditComplete(this, new ContextProviderEditCompleteEventArgs(result));
		}

		/// <summary>A sub-context lives as long as the edit of its parent.</summary>
		RemoteContextProvider Sub(string editingContextId) => string.IsNullOrEmpty(editingContextId) ? null : new RemoteContextProvider(editingContextId, false);
	}
}

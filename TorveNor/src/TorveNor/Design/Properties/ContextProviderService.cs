/*
 * Keeps server-side property-grid editors in a dictionary keyed by a generated id, so a remote
 * caller can register an editor and then read, change and finish it over later calls.
 * RegisterEditor takes an object already opened through FormEditService, wraps its output value in
 * a ReflectionContextProvider and returns the new id; every other call resolves that id through
 * GetProvider. Child editors for list items and nested objects are first opened through
 * FormEditService, and the id that comes back must pass through RegisterEditor before it works
 * here.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Opens a ReflectionContextProvider over an object opened for editing (FormEditService) and keeps it by id for the
    /// calls that follow; the objects it creates for list items and nested properties are opened for editing in turn.
    /// </summary>
    [AutoRegisterService("ContextProviderService", typeof(IContextProviderService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ContextProviderService : IContextProviderService
    {
        public static readonly ContextProviderService Instance = new ContextProviderService();

        /// <summary>
        /// A concurrent dictionary because, with InstanceContextMode.Single, one service object
        /// serves calls that may run at the same time. Entries leave only through EditComplete with
        /// persistent false.
        /// </summary>
        private readonly ConcurrentDictionary<string, IContextProvider> providers = new ConcurrentDictionary<string, IContextProvider>();

        private IContextProvider GetProvider(AbstractUserContext userContext, string contextProviderId)
        {
            // The user context is checked before the lookup; a null or unknown id then throws
            // ArgumentException rather than returning null.
            AccountService.Instance.CheckUserContext(userContext);
            IContextProvider provider;
            if (contextProviderId == null || !providers.TryGetValue(contextProviderId, out provider))
                throw new ArgumentException("No editor " + contextProviderId);
            return provider;
        }

        /// <summary>Opens the object of a new provider for editing; null when there is none.</summary>
        private string OpenForEditing(AbstractUserContext userContext, IContextProvider provider)
        {
            if (provider == null) return null;
            // The provider's Target goes to FormEditService as a DataPair named Input; the string
            // returned is an edit context id, which RegisterEditor turns into a provider id.
            return FormEditService.Instance.GetEditObjectContext(userContext, new DataPair("Input", ((ReflectionContextProvider)provider).Target));
        }

        [RegisterUser]
        public string RegisterEditor(AbstractUserContext userContext, string editingContextId)
        {
            // The object comes from the edit FormEditService holds under editingContextId; its
            // OutputValue becomes the target, and the new provider records the target's member
            // values now, which a Cancel later restores.
            DataPair edited = FormEditService.Instance.GetEditedObject(userContext, editingContextId);
            ReflectionContextProvider provider = new ReflectionContextProvider(edited.OutputValue) { ContextID = Guid.NewGuid().ToString() };
            // A fresh GUID as key means each registration adds a new entry, even for the same edit
            // context.
            providers[provider.ContextID] = provider;
            return provider.ContextID;
        }

        [RegisterUser]
        public ContextProviderNode GetSnapshot(AbstractUserContext userContext, string contextProviderId)
        {
            return BuildNode(GetProvider(userContext, contextProviderId), new string[0]);
        }

        [RegisterUser]
        public ContextProviderNode GetPartialSnapshot(AbstractUserContext userContext, string contextProviderId, string[] path)
        {
            IContextProvider provider = GetProvider(userContext, contextProviderId);
            if (path == null || path.Length == 0) return BuildNode(provider, new string[0]);
            // The parent level is built whole and the last segment is picked from its children;
            // for path [General, Width] that is the level at [General] and its child named Width.
            ContextProviderNode parent = BuildNode(provider, path.Take(path.Length - 1).ToArray());
            ContextProviderNode node = parent.Children.FirstOrDefault(c => c.Node.Name == path[path.Length - 1]);
            if (node == null) throw new ArgumentException("No node at " + string.Join(",", path));
            return node;
        }

        [RegisterUser]
        public void SetValue(AbstractUserContext userContext, string contextProviderId, string[] path, DataPair value)
        {
            // This overload takes the value wrapped in a DataPair and sets its OutputValue; a null
            // pair sets null.
            GetProvider(userContext, contextProviderId).SetValue(path, value == null ? null : value.OutputValue);
        }

        [RegisterUser]
        public string AddValueAndCreateContext(AbstractUserContext userContext, string contextProviderId, string[] path, string itemType)
        {
            // Returns an edit context id for the added item, not a provider id; the caller
            // registers it with RegisterEditor.
            return OpenForEditing(userContext, GetProvider(userContext, contextProviderId).AddValueAndCreateContext(path, itemType));
        }

        [RegisterUser]
        public string CreateContextForProperty(AbstractUserContext userContext, string contextProviderId, string[] path)
        {
            // Null when the property's value is null, since the provider then gives no child.
            return OpenForEditing(userContext, GetProvider(userContext, contextProviderId).CreateContextForProperty(path));
        }

        [RegisterUser]
        public string CreateContextForPropertyWithIndex(AbstractUserContext userContext, string contextProviderId, string[] path, int index)
        {
            // Null when index is outside the list or the item there is null.
            return OpenForEditing(userContext, GetProvider(userContext, contextProviderId).CreateContextForProperty(path, index));
        }

        [RegisterUser]
        public ContextNode[] GetChildrenNodes(AbstractUserContext userContext, string editingContextId, string[] path)
        {
            // Here editingContextId is a provider id from RegisterEditor, as in the methods below.
            return GetProvider(userContext, editingContextId).GetChildrenNodes(path);
        }

        [RegisterUser]
        public ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string editingContextId)
        {
            // Covers the whole target; sending clones leaves the provider's own issues unchanged.
            return GetProvider(userContext, editingContextId).GetInvalidReasons().Select(WithoutSource).ToArray();
        }

        [RegisterUser]
        public ObjectEditorInformation GetObjectEditors(AbstractUserContext userContext, string editingContextId)
        {
            return GetProvider(userContext, editingContextId).GetObjectEditors();
        }

        /// <summary>An editor over the property's object (or list item), registered: its id.</summary>
        [RegisterUser]
        public string CreateContextForProperty(AbstractUserContext userContext, string editingContextId, string[] path, int? index)
        {
            // Picks the plain or indexed call by whether index has a value, then registers what
            // FormEditService opened, so the caller gets a provider id ready for GetSnapshot; a
            // null from either call stays null.
            string created = index == null ? CreateContextForProperty(userContext, editingContextId, path) : CreateContextForPropertyWithIndex(userContext, editingContextId, path, index.Value);
            return created == null ? null : RegisterEditor(userContext, created);
        }

        [RegisterUser]
        public object GetEditorConfigurationValue(AbstractUserContext userContext, string editingContextId, string[] path, string key)
        {
            return GetProvider(userContext, editingContextId).GetEditorConfigurationValue(path, key);
        }

        [RegisterUser]
        public object GetValue(AbstractUserContext userContext, string editingContextId, string[] path)
        {
            return GetProvider(userContext, editingContextId).GetValue(path);
        }

        [RegisterUser]
        public void SetValue(AbstractUserContext userContext, string editingContextId, string[] path, object value)
        {
            // Unlike the DataPair overload, the value reaches the provider as received.
            GetProvider(userContext, editingContextId).SetValue(path, value);
        }

        /// <summary>Ends the edit; an editor not kept (persistent false) is closed.</summary>
        [RegisterUser]
        public void EditComplete(AbstractUserContext userContext, string editingContextId, EditCompleteType result, bool persistent)
        {
            // The provider's EditComplete runs first, so a Cancel restores values before the entry
            // is dropped; if it throws, the entry stays.
            GetProvider(userContext, editingContextId).EditComplete(result);
            IContextProvider closed;
            if (!persistent) providers.TryRemove(editingContextId, out closed);
        }

        /// <summary>An issue as it is sent: without its source object, which stays on the server.</summary>
        private static ValidationIssue WithoutSource(ValidationIssue issue)
        {
            ValidationIssue sent = issue.Clone();
            sent.Source = null;
            return sent;
        }

        /// <summary>
        /// One level of the grid at path, each category with its own level below it, each property with its value, its
        /// issues (without their source object, which stays on the server) and its editor's settings.
        /// </summary>
        private static ContextProviderNode BuildNode(IContextProvider provider, string[] path)
        {
            // An empty path means the root level; only category and property nodes are kept, and a
            // node named ExtensionData is dropped.
            ContextProviderNode[] children = (path.Length == 0 ? provider.GetRootNodes() : provider.GetChildrenNodes(path))
                .Where(n => n != null && n.Name != "ExtensionData" && (n is ContextCategoryNode || n is ContextPropertyNode))
                .Select(n =>
                {
                    // Each child's path is the parent's path plus its name, so [General] and Width
                    // give [General, Width].
                    string[] childPath = path.Concat(new[] { n.Name }).ToArray();
                    if (n is ContextCategoryNode)
                    {
                        // A category is built as a level of its own, then that level's root node
                        // is replaced by the category node.
                        ContextProviderNode category = BuildNode(provider, childPath);
                        category.Node = n;
                        return category;
                    }
                    // List properties carry no value here; other properties get theirs as a
                    // DataPair named value. Properties have no children, since nested objects are
                    // edited through their own providers.
                    return new ContextProviderNode()
                    {
                        Node = n,
                        Value = n is ContextListPropertyNode ? null : new DataPair("value", provider.GetValue(childPath)),
                        ValidationIssues = provider.GetInvalidReasons(childPath).Select(WithoutSource).ToArray(),
                        EditorConfigurationValues = provider.GetEditorConfigurationValue(childPath).Select(p => new DataPair(p.Key, p.Value)).ToArray(),
                        Children = new ContextProviderNode[0]
                    };
                }).ToArray();
            // The returned level always has a ContextRootNode; the category branch above
            // overwrites it.
            return new ContextProviderNode() { Node = new ContextRootNode(), Children = children };
        }
    }
}

using System;
using TorveNor;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>
    /// Wraps a context provider so its events name the wrapper, and reports every node change (its own or of a
    /// sub-context it created) through SomethingChanged.
    /// </summary>
    public sealed class PassthroughContextProvider : IContextProvider, IDisposable
    {
        readonly IContextProvider inner;

        public PassthroughContextProvider(IContextProvider inner)
        {
            this.inner = inner;
            inner.NodeChanged += OnInnerNodeChanged;
            inner.AfterEditComplete += OnInnerAfterEditComplete;
        }

        public event ContextProviderEventHandler NodeChanged;
        public event ContextProviderEditCompleteEventHandler AfterEditComplete;
        public event EventHandler SomethingChanged;

        public bool IsAsync => inner.IsAsync;

        public ContextNode[] GetRootNodes() => inner.GetRootNodes();
        public ContextNode[] GetChildrenNodes(string[] path) => inner.GetChildrenNodes(path);
        public ValidationIssue[] GetInvalidReasons() => inner.GetInvalidReasons();
        public ObjectEditorInformation GetObjectEditors() => inner.GetObjectEditors();
        public object GetEditorConfigurationValue(string[] path, string key) => inner.GetEditorConfigurationValue(path, key);
        public void EditComplete(EditCompleteType result) => inner.EditComplete(result);
        public object GetValue(string[] path) => inner.GetValue(path);
        public void SetValue(string[] path, object value) => inner.SetValue(path, value);
        public IContextProvider CreateContextForProperty(string[] path) => Wrap(inner.CreateContextForProperty(path));
        public IContextProvider CreateContextForProperty(string[] path, int index) => Wrap(inner.CreateContextForProperty(path, index));
        public string ContextID { get => inner.ContextID; set => inner.ContextID = value; }
        public ValidationIssue[] GetInvalidReasons(string[] path) => inner.GetInvalidReasons(path);
        public System.Collections.Generic.Dictionary<string, object> GetEditorConfigurationValue(string[] path) => inner.GetEditorConfigurationValue(path);
        public IContextProvider AddValueAndCreateContext(string[] path, string itemType) => Wrap(inner.AddValueAndCreateContext(path, itemType));
        public void RemoveValue(string[] path, int index) => inner.RemoveValue(path, index);
        public int MoveValueUp(string[] path, int index) => inner.MoveValueUp(path, index);
        public int MoveValueDown(string[] path, int index) => inner.MoveValueDown(path, index);

        IContextProvider Wrap(IContextProvider sub)
        {
            if (sub == null) return null;
            var wrapper = new PassthroughContextProvider(sub);
            wrapper.SomethingChanged += (s, e) => OnSomethingChanged();
            return wrapper;
        }

        void OnInnerNodeChanged(IContextProvider sender, ContextProviderEventArgs args)
        {
            if (NodeChanged != null) NodeChanged(this, args);
            OnSomethingChanged();
        }

        void OnInnerAfterEditComplete(IContextProvider sender, ContextProviderEditCompleteEventArgs args)
        {
            if (AfterEditComplete != null) AfterEditComplete(this, args);
        }

        void OnSomethingChanged()
        {
            if (SomethingChanged != null) SomethingChanged(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            inner.NodeChanged -= OnInnerNodeChanged;
            inner.AfterEditComplete -= OnInnerAfterEditComplete;
            var disposable = inner as IDisposable;
            if (disposable != null) disposable.Dispose();
        }
    }
}

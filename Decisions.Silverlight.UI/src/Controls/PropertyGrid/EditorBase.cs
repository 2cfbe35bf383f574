/*
 * Initialize must run before any value is read or written: it moves the NodeChanged subscription
 * to the new provider and computes the first issues. SetValue writes through the provider, which
 * raises NodeChanged for the same path; OnNodeChanged compares paths and queues ReadValue on the
 * dispatcher. Issues are kept for the property named by the last element of its node path.
 */
using System;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Core;
using TorveNor;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>
    /// Base of a property editor control: it reads and writes the value of its property through the context
    /// provider, re-reads it when the property's node changes, and reports the issues the provider finds for it.
    /// </summary>
    public abstract class EditorBase : UserControl, IPropertyEditor
    {
        protected IContextProvider Provider { get; private set; }

        protected PropertyNodeInformation Information { get; private set; }

        public event EventHandler InvalidReasonsChanged;

        public event ContextPopupHandler ContextPopup;

        public abstract PropertyEditorLabelPlacement LabelPlacement { get; }

        public ValidationIssue[] InvalidReasons { get; private set; }

        public virtual void Initialize(IContextProvider provider, PropertyNodeInformation information)
        {
            // Unsubscribing first keeps a re-initialized editor from reacting to its old provider.
            if (Provider != null) Provider.NodeChanged -= OnNodeChanged;
            Provider = provider;
            Information = information;
            // A null provider throws here.
            provider.NodeChanged += OnNodeChanged;
            UpdateInvalidReasons();
        }

        /// <summary>Shows the property's current value.</summary>
        public abstract void ReadValue();

        protected T GetValue<T>()
        {
            var value = Provider == null ? null : Provider.GetValue(Information.NodePath);
            // A null value or a value of another type gives default(T); for example, GetValue<int>
            // on null returns 0.
            return value is T ? (T)value : default(T);
        }

        protected void SetValue(object value)
        {
            if (Provider == null) return;
            Provider.SetValue(Information.NodePath, value);
            // Issues are refreshed after every write.
            UpdateInvalidReasons();
        }

        public virtual void ContextPopupClosed(bool confirmed, IContextProvider context)
        {
            // Only a confirmed popup can have changed the value, so only then is it re-read.
            if (confirmed) ReadValue();
        }

        public void FocusWhenLoaded()
        {
            if (IsLoaded) Focus();
            else Loaded += (s, e) => Focus();
        }

        void OnNodeChanged(IContextProvider sender, ContextProviderEventArgs args)
        {
            // Paths are compared after joining with "/", so equal element sequences match.
            // BeginInvoke defers the read until the current call, such as a SetValue, has
            // finished.
            if (args.Path != null && Information != null && string.Join("/", args.Path) == string.Join("/", Information.NodePath))
                Dispatcher.BeginInvoke(ReadValue);
        }

        void UpdateInvalidReasons()
        {
            // An empty path gives a null name, which matches only issues with a null
            // ReferenceProperty.
            var name = Information != null && Information.NodePath.Length > 0 ? Information.NodePath[Information.NodePath.Length - 1] : null;
            InvalidReasons = Array.FindAll(Provider.GetInvalidReasons() ?? new ValidationIssue[0], i => i.ReferenceProperty == name);
            if (InvalidReasonsChanged != null) InvalidReasonsChanged(this, EventArgs.Empty);
        }
    }
}

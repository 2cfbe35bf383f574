/*
 * A tab container. Each child carries a tab index, stored under the child's prefix plus _tabIndex.
 * The read cycle works as in the other containers: BeforeRead clears Children and attaches the
 * handler, ReadChildInfo reports each child together with its index, and ReadComplete detaches the
 * handler. BeforeWrite copies Children into ChildrenInfo for writing. DefaultTab keeps a raw name
 * but reports only a name that matches a current page header. The header layout and label
 * attributes are stored through WritableValue as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Where the tab headers sit; new containers start with Top.
    /// </summary>
    public enum TabHeadersPlacement
    {
        Top,
        Left
    }
    
    public sealed class SilverTabContainer : SilverContainerBase, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite
    {
        /// <summary>
        /// Null until Pages is assigned; DefaultTab treats null as having no tabs.
        /// </summary>
        private TabPageInformation[] pages;
        private Action<SilverTabChildInfo> ChildRead;
        /// <summary>
        /// Raw stored name; the DefaultTab getter checks it against the current headers before
        /// returning it.
        /// </summary>
        private string defaultTab = string.Empty;
        private TabHeadersPlacement headersPlacement = TabHeadersPlacement.Top;

        private Decisions.Silverlight.UI.Utilities.LabelAttributes labelAttributes;

        public List<SilverTabChildInfo> Children { get; private set; }
        
        public SilverTabContainer()
        {
            Children = new List<SilverTabChildInfo>();
        }
        public void BeforeRead()
        {
            Children.Clear();
            ChildRead += OnChildRead;
        }
        private void OnChildRead(SilverTabChildInfo obj)
        {
            Children.Add(obj);
        }
        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }
        public void BeforeWrite()
        {
            ChildrenInfo = Children.ToArray();
        }

        protected override void SaveChildInfo(TorveNor.Design.ConfigurationStorage.WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            base.SaveChildInfo(stream, child, prefix);

            // Only SilverTabChildInfo carries a tab index; any other child info gets just the base
            // fields.
            if (!(child is SilverTabChildInfo))
                return;

            // For prefix "p" the key is "p_tabIndex", the same key ReadChildInfo reads back.
            stream.Add(prefix + "_tabIndex", ((SilverTabChildInfo)child).TabIndex);
        }
        protected override void ReadChildInfo(TorveNor.Design.ConfigurationStorage.ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);

            if (ChildRead != null)
            {
                // A missing _tabIndex entry reads as 0.
                var tabIndex = stream.GetValue<int>(prefix + "_tabIndex", 0);
                ChildRead(new SilverTabChildInfo(child, tabIndex));
            }
        }

        [DefaultTabEditor]
        [WritableValue]
        [PropertyClassification(1, "Default tab", new string[] { "Layout" })]
        public string DefaultTab
        {
            get
            {
                // Pages is never initialised in the constructor, so an unset Pages counts as no
                // tabs.
                var headers = (Pages ?? new TabPageInformation[0]).Select(p => p.Header).Where(h => !string.IsNullOrWhiteSpace(h)).ToArray();
                // Example: headers ["A", "", "B"] filter to ["A", "B"]. With defaultTab "B" the
                // getter returns "B"; with "C" it returns "A"; with no non-blank headers it
                // returns null. The match is exact and case-sensitive.
                if (headers.Contains(defaultTab))
                    return defaultTab;
                return headers.FirstOrDefault();
            }
            set
            {
                // Compares against the raw stored value, not the resolved one, so assigning the
                // header the getter already shows can still store a value and raise a
                // notification.
                if (defaultTab == value)
                    return;
                defaultTab = value;
                OnPropertyChanged("DefaultTab");
            }
        }

        [PropertyClassification(0, "Tabs", new string[] { "Layout" })]
        [LinkArrayEditorAttribute(TorveNor.Design.Properties.ArraySortOrder.None)]
        [WritableValue]
        public TabPageInformation[] Pages
        {
            get
            {
                return pages;
            }
            set
            {
                // There is no equality check, so every assignment raises a notification, even when
                // the same array is assigned again.
                pages = value;
                OnPropertyChanged("Pages");
            }
        }
        [PropertyClassification(10, "Headers Placement", new string[] { "Layout" })]
        [WritableValue]
        public TabHeadersPlacement HeadersPlacement
        {
            get { return headersPlacement; }
            // The change notification uses the name "TabHeadersPlacement".
            set { this.ChangeProperty(ref headersPlacement, value, "TabHeadersPlacement"); }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" )]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public Decisions.Silverlight.UI.Utilities.LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            // Like Pages, this raises a notification on every assignment.
            set { labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }
    }
}

/*
 * A tab container that keeps tab pages, a default tab, header placement and label attributes, and
 * records which tab each child sits on. A read runs in order: BeforeRead clears Children and
 * subscribes OnChildRead. Each ReadChildInfo then raises the event with that child's stored tab
 * index, and ReadComplete unsubscribes. Before writing, Children is copied into ChildrenInfo, and
 * SaveChildInfo adds each child's tab index under its prefix. A dropdown editor attribute offers
 * the non-blank page headers as choices for the default tab.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// The silver tab container component.
    /// </summary>
    public sealed class SilverTabContainer : SilverContainerBase, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite
    {
        protected override void SaveChildInfo(WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            base.SaveChildInfo(stream, child, prefix);
            // Children of other info types get only the base data; a later read gives them tab
            // index 0, the default for a missing key.
            if (!(child is SilverTabChildInfo)) return;
            stream.Add(prefix + "_tabIndex", ((SilverTabChildInfo) child).TabIndex);
        }

        /// <summary>
        /// May name a header that no longer exists; the DefaultTab getter falls back in that case.
        /// </summary>
        private string defaultTab = string.Empty;

        private TabHeadersPlacement headersPlacement = TabHeadersPlacement.Top;


        private TabPageInformation[] pages;

        private Action<SilverTabChildInfo> onChildInfo;

        [DefaultTabEditor]
        [WritableValue]
        [PropertyClassification(1, "Default tab", new string[] { "Layout" })]
        public string DefaultTab
        {
            get
            {
                // Resolves against the current non-blank headers. A stored name still present is
                // returned, otherwise the first header, or null when none exist. E.g. headers "A",
                // "", "B" with stored "C" yields "A".
                var tabs = (Pages ?? new TabPageInformation[0]).Select(p => p.Header).Where(h => !string.IsNullOrWhiteSpace(h)).ToArray();
                if (tabs.Contains(this.defaultTab))
                    return this.defaultTab;

                return tabs.FirstOrDefault();
            }
            set
            {
                // Equal values skip the change notification.
                if (this.defaultTab == value) return;

                this.defaultTab = value;
                this.OnPropertyChanged("DefaultTab");
            }
        }
        
        [LinkArrayEditor(ArraySortOrder.NoSort)]
        [WritableValue]
        [PropertyClassification(0, "Tabs", new string[] { "Layout" })]
        public TabPageInformation[] Pages
        {
            get { return this.pages; }
            // Unlike DefaultTab, this setter notifies on every assignment, even of the same array.
            set { this.pages = value; this.OnPropertyChanged("Pages"); }
        }

        
        [WritableValue]
        [PropertyClassification(10, "Headers Placement", new string[] { "Layout" })]
        public TabHeadersPlacement HeadersPlacement
        {
            get { return this.headersPlacement; }
            set
            {
                ChangeProperty(ref this.headersPlacement, value, "HeadersPlacement");
            }
        }

        private LabelAttributes labelAttributes;
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set { this.labelAttributes = value; this.OnPropertyChanged("LabelAttributes"); }
        }


        private event Action<SilverTabChildInfo> ChildRead
        {
            add
            {
                Action<SilverTabChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverTabChildInfo>)Delegate.Combine(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
            remove
            {
                Action<SilverTabChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverTabChildInfo>)Delegate.Remove(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
        }

        protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);
            // The tab index is read only when a subscriber is attached; a missing "_tabIndex" key
            // gives 0.
            if (onChildInfo != null)
            {
                var tabIndex = stream.GetValue<int>(prefix + "_tabIndex", 0);
                this.onChildInfo(new SilverTabChildInfo(child, tabIndex));
            }
        }

        public List<SilverTabChildInfo> Children { get; private set; }

        public SilverTabContainer()
        {
            this.Children = new List<SilverTabChildInfo>();
        }

        /// <summary>
        /// Must run before the children are read: it empties Children and subscribes OnChildRead,
        /// so each ReadChildInfo call appends one entry.
        /// </summary>
        public void BeforeRead()
        {
            this.Children.Clear();
            this.ChildRead += this.OnChildRead;
        }

        void OnChildRead(SilverTabChildInfo obj)
        {
            this.Children.Add(obj);
        }

        public void ReadComplete()
        {
            // After this, child reads no longer append to Children until the next BeforeRead.
            this.ChildRead -= this.OnChildRead;
        }

        // The base class writes ChildrenInfo, so it takes the live children before each write.
        public void BeforeWrite()
        {
            ChildrenInfo = Children.ToArray();
        }

        IFormComponent[] IFormContainer.Children
        {
            get
            {
                // Entries whose child is not an IFormComponent are filtered out of the returned
                // array.
                return this.Children.Select(x => x.Child).OfType<IFormComponent>().ToArray();
            }
        }

    }

    public sealed class SilverTabChildInfo : SilverContainerChildInfo
    {
        public int TabIndex { get; private set; }

        public SilverTabChildInfo(object child, int index)
            : base(child)
        {
            // Comes from the "_tabIndex" key on read and is written back by SaveChildInfo.
            this.TabIndex = index;
        }
    }
    public sealed class DefaultTabEditorAttribute : SelectStringEditorAttribute
    {
        public DefaultTabEditorAttribute()
            : base(SelectStringEditorType.Dropdown)
        {
        }

        protected override string[] GetValues(object target, MemberInformation member)
        {
            var component = target as SilverTabContainer;
            // A target that is not a SilverTabContainer gets no choices.
            if (component == null) return new string[0];

            // Offers the same non-blank headers the DefaultTab getter matches against, in page
            // order, with duplicates kept.
            return (component.Pages ?? new TabPageInformation[0]).Select(p => p.Header).Where(h => !string.IsNullOrWhiteSpace(h)).ToArray();
        }
    }
}

/*
 * A base for two-pane split containers that stores the first pane's percent and a remember flag,
 * and saves and reads each pane's child under indexed keys. A read runs in order: BeforeRead
 * clears Children and subscribes OnChildRead. Read then rebuilds panels 1 and 2 from their type
 * and body keys, raising the child event for each. ReadComplete unsubscribes. Children therefore
 * holds the panes found by the last read. The IFormContainer view exposes only those that are form
 * components. The horizontal and vertical variants add no members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Utilities;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Base class to support the split panel layout.
    /// </summary>
    [Writable]
    public abstract class SilverSplitPanelBase : SilverContainerBase, IWritable, IBeforeRead, IReadComplete, IFormContainer
    {

        /// <summary>
        /// Defaults to 50, an even split between the two panes.
        /// </summary>
        private double initialPercent = 50;
        /// <summary>
        /// Gets or sets the percent of the first panel.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Percent of First Panel", new string[] { "Split Container" })]
        public double InitialPercent
        {
            get { return this.initialPercent; }
            set
            {
                ChangeProperty(ref this.initialPercent, value, "InitialPercent");
            }
        }

        private bool rememberPercent = false;
        /// <summary>
        /// Gets or sets whether to remember the percent per user.
        /// </summary>
        [PropertyClassification(20, "Remember Percent", new string[] { "Split Container" })]
        [WritableValue]
        public bool RememberPercent
        {
            get { return this.rememberPercent; }
            set
            {
                ChangeProperty(ref this.rememberPercent, value, "RememberPercent");
            }
        }

        private SilverContainerChildInfo child1 = null;
        private SilverContainerChildInfo child2 = null;

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // When child1 or child2 is null, the first entry in Children with the matching
            // PanelIndex is saved; later entries with the same index are not written.
            SavePanelContent(stream, this.child1 ?? this.Children.FirstOrDefault(x => x.PanelIndex == 1), 1);
            SavePanelContent(stream, this.child2 ?? this.Children.FirstOrDefault(x => x.PanelIndex == 2), 2);
        }

        void SavePanelContent(WriteStream stream, SilverContainerChildInfo child, int panelIndex)
        {
            // An empty pane is still written, as an empty type name with no body key, so a later
            // read finds an empty type and skips that panel.
            if (child == null || child.Child == null)
                stream.Add(string.Format("child_{0}_type", panelIndex), String.Empty);
            else
            {
                // The assembly-qualified name lets the read side resolve the type before reading
                // the body, e.g. keys child_1_type and child_1_body for panel 1.
                stream.Add(string.Format("child_{0}_type", panelIndex), child.ChildType.AssemblyQualifiedName);
                stream.Add(string.Format("child_{0}_body", panelIndex), child.Child);
            }
        }

        private Action<SilverSplitPanelChildInfo> onChildInfo;
        private event Action<SilverSplitPanelChildInfo> ChildRead
        {
            add
            {
                Action<SilverSplitPanelChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverSplitPanelChildInfo>)Delegate.Combine(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
            remove
            {
                Action<SilverSplitPanelChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverSplitPanelChildInfo>)Delegate.Remove(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Without a subscriber, as when Read runs outside a BeforeRead/ReadComplete pair, the
            // pane keys are not read and Children is left as it was.
            if (this.onChildInfo == null) return;
            ReadPanelContent(stream, 1);
            ReadPanelContent(stream, 2);
        }

        void ReadPanelContent(ReadStream stream, int panelIndex)
        {
            // A missing type key reads as empty and the panel is skipped. If FindTypeByFullName
            // returns null or the body reads as null, that panel is skipped too.
            var childType = stream.GetValue<string>(string.Format("child_{0}_type",panelIndex), string.Empty);
            if (!string.IsNullOrEmpty(childType))
            {
                var type = TypeUtilities.FindTypeByFullName(childType, true); 
                if (type != null)
                {
                    var childBody = stream.GetValue(string.Format("child_{0}_body", panelIndex), type);
                    if (childBody != null)
                    {
                        this.onChildInfo(new SilverSplitPanelChildInfo(panelIndex, childBody));
                    }
                }
            }
        }

        public List<SilverSplitPanelChildInfo> Children { get; private set; }

        public SilverSplitPanelBase()
        {
            this.Children = new List<SilverSplitPanelChildInfo>();
        }

        /// <summary>
        /// Must run before Read: it empties Children and subscribes OnChildRead, which is what
        /// makes Read load the panes at all.
        /// </summary>
        public void BeforeRead()
        {
            this.Children.Clear();
            this.ChildRead += this.OnChildRead;
        }

        void OnChildRead(SilverSplitPanelChildInfo obj)
        {
            this.Children.Add(obj);
        }

        public void ReadComplete()
        {
            // After this, a Read without a new BeforeRead skips the panes and leaves Children
            // unchanged.
            this.ChildRead -= this.OnChildRead;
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

    public sealed class SilverSplitPanelChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// Set to 1 or 2 by ReadPanelContent; Save looks children up by this index.
        /// </summary>
        public int PanelIndex { get; private set; }

        public SilverSplitPanelChildInfo(int panel, object child)
            : base(child)
        {
            this.PanelIndex = panel;
        }
        
    }

    public class SilverSplitPanelHorizontal : SilverSplitPanelBase
    {
    }

    public class SilverSplitPanelVertical : SilverSplitPanelBase
    {
    }
}

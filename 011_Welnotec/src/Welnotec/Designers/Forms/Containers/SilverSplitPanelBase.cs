/*
 * A two-pane split container whose panes are numbered 1 and 2 and stored under child_{n}_type and
 * child_{n}_body. Between BeforeRead and ReadComplete the ChildRead handler is attached. Read
 * decodes each pane and adds the ones that decode to Children, tagged with their pane index.
 * BeforeWrite copies Children into ChildrenInfo. Save writes one pane per index, taken from the
 * first Children entry with that PanelIndex. InitialPercent and RememberPercent are stored through
 * WritableValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    [Writable]
    public abstract class SilverSplitPanelBase : SilverContainerBase, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite, IWritable
    {
        /// <summary>
        /// Starting share of the first pane; the property label calls it a percent, and 50 splits
        /// the space evenly.
        /// </summary>
        double initialPercent = 50;
        bool rememberPercent = false;
        SilverContainerChildInfo child1 = null;
        SilverContainerChildInfo child2 = null;

        /// <summary>
        /// Attached only between BeforeRead and ReadComplete; while it is null, Read decodes no
        /// panes.
        /// </summary>
        private Action<SilverSplitPanelChildInfo> ChildRead;
        public List<SilverSplitPanelChildInfo> Children { get; private set; }

        public SilverSplitPanelBase()
        {
            Children = new List<SilverSplitPanelChildInfo>();
        }
        public void BeforeRead()
        {
            // Clearing first keeps a repeated read from appending to the children of an earlier
            // one.
            Children.Clear();
            ChildRead += OnChildRead;
        }
        private void OnChildRead(SilverSplitPanelChildInfo obj)
        {
            Children.Add(obj);
        }
        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            // Children whose content is not an IFormComponent are dropped, so this array can be
            // shorter than Children.
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }
        public void BeforeWrite()
        {
            // ToArray takes a snapshot, so changes to Children after this point do not alter
            // ChildrenInfo.
            ChildrenInfo = Children.ToArray();
        }


        [PropertyClassification(10, "Percent of First Panel", new string[] { "Split Container" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValueAttribute]
        public double InitialPercent
        {
            get { return initialPercent; }
            set
            {
                this.ChangeProperty(ref initialPercent, value, "InitialPercent");
            }
        }

        [PropertyClassification(20, "Remember Percent", new string[] { "Split Container" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValueAttribute]
        public bool RememberPercent
        {
            get { return rememberPercent; }
            set
            {
                this.ChangeProperty(ref rememberPercent, value, "RememberPercent");
            }
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            // child1 and child2 stay null unless set elsewhere, so each pane falls back to its
            // entry in Children.
            SavePanelContent(stream, child1 ?? Children.FirstOrDefault(x => x.PanelIndex == 1), 1);
            SavePanelContent(stream, child2 ?? Children.FirstOrDefault(x => x.PanelIndex == 2), 2);
        }

        private void SavePanelContent(WriteStream stream, SilverContainerChildInfo child, int panelIndex)
        {
            // For panelIndex 2 the keys are child_2_type and child_2_body; an empty pane writes
            // only an empty type string.
            if (child == null || child.Child == null)
                stream.Add(string.Format("child_{0}_type", panelIndex), string.Empty);
            else
            {
                stream.Add(string.Format("child_{0}_type", panelIndex), child.ChildType.AssemblyQualifiedName);
                stream.Add(string.Format("child_{0}_body", panelIndex), child.Child);
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            if (ChildRead == null)
                return;

            // Pane 1 is read first, so when both panes decode, Children holds them in order 1, 2.
            ReadPanelContent(stream, 1);
            ReadPanelContent(stream, 2);
        }
        private void ReadPanelContent(ReadStream stream, int panelIndex)
        {
            string childTypeName = stream.GetValue<string>(string.Format("child_{0}_type", panelIndex), string.Empty);

            // Unlike SilverPartContainer, a failed pane raises nothing, so Children can end with
            // zero, one or two entries.
            if (!string.IsNullOrEmpty(childTypeName))
            {
                Type type = TorveNor.Utilities.TypeUtilities.FindTypeByFullName(childTypeName, true);
                if (type != null)
                {
                    object body = stream.GetValue(string.Format("child_{0}_body", panelIndex), type);
                    if (body != null)
                    {                        
                        ChildRead(new SilverSplitPanelChildInfo(panelIndex, body));
                    }
                }
            }
        }
    }
}

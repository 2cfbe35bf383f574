/*
 * Form grid container that stores each child's cell (row and column) and its spans alongside the
 * child data the base container keeps. Reading depends on call order: BeforeRead clears Children
 * and routes every child that ReadChildInfo reads into it, and ReadComplete stops that routing.
 * Before writing, BeforeWrite copies Children into ChildrenInfo, and SaveChildInfo adds the four
 * grid keys for each child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Grid container: rows and columns, margins, and children placed by cell and span.
    /// </summary>
    public sealed class SilverGrid : SilverContainerBase, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite
    {
        /// <summary>
        /// Non-null only during a read. BeforeRead subscribes Children.Add to it, so a second
        /// BeforeRead without ReadComplete in between would add each child twice.
        /// </summary>
        private Action<SilverGridChildInfo> ChildRead;

        public SilverGrid()
        {
            Children = new List<SilverGridChildInfo>();
            Columns = new SilverGridColumn[0];
            Rows = new SilverGridRow[0];
        }

        public List<SilverGridChildInfo> Children { get; private set; }

        [WritableValue]
        public SilverGridColumn[] Columns { get; set; }

        [WritableValue]
        public SilverGridRow[] Rows { get; set; }

        [WritableValue]
        public double InnerMargin { get; set; }

        [WritableValue]
        public double OuterMargin { get; set; }

        IFormComponent[] IFormContainer.Children
        {
            // Only children whose Child implements IFormComponent are exposed; any other children
            // are dropped.
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }

        public void BeforeRead()
        {
            Children.Clear();
            ChildRead += Children.Add;
        }

        public void ReadComplete()
        {
            ChildRead = null;
        }

        public void BeforeWrite()
        {
            ChildrenInfo = Children.ToArray();
        }

        protected override void SaveChildInfo(WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            base.SaveChildInfo(stream, child, prefix);
            // Every child info written here must be a SilverGridChildInfo, or this cast throws
            // InvalidCastException.
            var info = (SilverGridChildInfo)child;
            // The keys are the prefix plus "_column", "_columnSpan", "_row" and "_rowSpan", the
            // same names that ReadChildInfo reads back.
            stream.Add(prefix + "_column", info.Column);
            stream.Add(prefix + "_columnSpan", info.ColumnSpan);
            stream.Add(prefix + "_row", info.Row);
            stream.Add(prefix + "_rowSpan", info.RowSpan);
        }

        protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);
            // Children are collected only between BeforeRead and ReadComplete; a missing span is 1.
            if (ChildRead != null)
                ChildRead(new SilverGridChildInfo(child, stream.GetValue<int>(prefix + "_column", 0), stream.GetValue<int>(prefix + "_columnSpan", 1),
                    stream.GetValue<int>(prefix + "_row", 0), stream.GetValue<int>(prefix + "_rowSpan", 1)));
        }
    }
}

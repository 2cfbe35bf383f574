/*
 * Base model for a matrix header node. It holds the node's place in a tree (parent, children,
 * previous and next siblings), its dimension, cells, caption and geometry. It exposes commands
 * that forward toggle and hide actions to the owning matrix. Collapse and Expand do nothing here;
 * ColumnHeaderInfo overrides them and moves layout through UpdateNext. BuildVisual turns the
 * current Bound into a HeaderInfoView positioned with Canvas coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorveNor.Design.Report.Matrix;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class HeaderInfo : INotifyPropertyChanged
    {
        public HeaderInfo()
        {
            this.Children = new List<HeaderInfo>();
            this.Cells = new List<CellInfo>();
            this.Level = 0;
        }

        public DataDimension Dimension { get; set; }
        public MatrixInfo Owner { get; set; }
        public HeaderInfo Parent { get; set; }
        public HeaderInfo Next { get; set; }
        public HeaderInfo Previous { get; set; }
        public List<HeaderInfo> Children { get; protected set; }
        public bool IsCellCollapser { get; set; }
        
        public bool HasChildren
        {
            get
            {
                return this.Children.Count > 0;
            }
        }

        /// <summary>
        /// A header with exactly one child counts as having children but not as collapsable.
        /// </summary>
        public bool IsCollapsable
        {
            get
            {
                return this.Children.Count > 1;
            }
        }

        private bool isCollapsed;
        public bool IsCollapsed
        {
            get
            {
                return this.isCollapsed;
            }
            protected set
            {
                // PropertyChanged is raised only on a real change, so setting the same value twice
                // notifies once.
                if (isCollapsed != value)
                {
                    this.isCollapsed = value;
                    this.OnPropertyChanged("IsCollapsed");
                }
            }
        }

        private bool hasCollapsedChildren;
        public bool HasCollapsedChildern
        {
            get
            {
                return this.hasCollapsedChildren;
            }
            protected set
            {
                if (this.hasCollapsedChildren != value)
                {
                    this.hasCollapsedChildren = value;
                    this.OnPropertyChanged("HasCollapsedChildern");
                }
            }
        }

        public List<CellInfo> Cells { get; protected set; }
        public String Caption { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Collapsed headers shrink to their minimum size, and expanded ones never drop below it.
        /// For example, Width 10 with MinWidth 30 gives 30.
        /// </summary>
        public Rect Bound
        {
            get
            {
                if (this.IsCollapsed)
                    return new Rect(this.X, this.Y, this.MinWidth, this.MinHeight);
                else
                    return new Rect(this.X, this.Y, Math.Max(this.Width, this.MinWidth), Math.Max(this.Height, this.MinHeight));
            }
        }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public int Index { get; set; }
        public int Level { get; set; }

        public virtual void Collapse() { }

        public virtual void Expand() { }

        /// <summary>
        /// Sizes the view to Bound and places it with Canvas.Left and Canvas.Top, so it is
        /// positioned correctly only inside a Canvas.
        /// </summary>
        public HeaderInfoView BuildVisual(bool center = false)
        {
            HeaderInfoView control = new HeaderInfoView(this);
            Rect r = this.Bound;
            control.Width = r.Width;
            control.Height = r.Height;
            Canvas.SetLeft(control, r.Left);
            Canvas.SetTop(control, r.Top);
            return control;
        }

        /// <summary>
        /// Each get returns a new command object bound to this header. CanExecute is therefore
        /// evaluated against the header's current Owner.
        /// </summary>
        public ICommand ToggleExpandCollapse
        {
            get
            {
                return new ToggleCollapseExppandCommand(this);
            }
        }

        public ICommand RemoveDimension
        {
            get
            {
                return new HideDimensionCommand(this);
            }
        }

        public ICommand ToggleExpandCollapseCells
        {
            get
            {
                return new ToggleExpandCollapseCellsCommand(this);
            }
        }

        public bool ShowRemoveControl { get; set; }

        /// <summary>
        /// Walks the Next chain and shifts each later sibling, and through UpdatePosition all of
        /// that sibling's descendants. Earlier siblings and this header itself stay put.
        /// </summary>
        internal void UpdateNext(double offsetX, double offsetY)
        {
            for (HeaderInfo n = this.Next; n != null; n = n.Next)
            {
                n.UpdatePosition(offsetX, offsetY);
            }
        }

        /// <summary>
        /// For each ancestor, adds the offsets to its width and height and shifts that ancestor's
        /// following siblings. For example, an offset of -100 makes every ancestor 100 narrower and
        /// moves each ancestor's later siblings left by 100.
        /// </summary>
        internal void UpdateParent(double offsetX, double offsetY)
        {
            for (HeaderInfo p = this.Parent; p != null; p = p.Parent)
            {
                p.Width += offsetX;
                p.Height += offsetY;
                p.UpdateNext(offsetX, offsetY);
            }
        }

        /// <summary>
        /// Recursive, so the whole subtree moves together by the same offset.
        /// </summary>
        internal void UpdatePosition(double offsetX, double offsetY)
        {
            this.X += offsetX;
            this.Y += offsetY;

            foreach (HeaderInfo child in this.Children)
                child.UpdatePosition(offsetX, offsetY);
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

/*
 * Column header node in a header tree. AddColumn links a child under this header, setting its
 * level, index and sibling pointers. Collapse and Expand set the collapsed flag on every child.
 * They then shift each following sibling sideways by the width that collapsing gives up or
 * expanding restores.
 */
namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class ColumnHeaderInfo : HeaderInfo
    {
        public ColumnHeaderInfo()
        {
        }

        /// <summary>
        /// Returns the child's position. For example, adding a third child gives it index 2 and a
        /// level one deeper, and links it with child 1 through Previous and Next.
        /// </summary>
        public int AddColumn(ColumnHeaderInfo column)
        {
            column.Parent = this;
            column.Level = this.Level + 1;
            int index = column.Index = this.Children.Count;

            this.Children.Add(column);

            if (index > 0)
            {
                column.Previous = this.Children[index - 1];
                this.Children[index - 1].Next = column;
            }

            return index;
        }

        /// <summary>
        /// The foreach casts each child, so every child must be a ColumnHeaderInfo.
        /// </summary>
        public override void Collapse()
        {
            foreach (ColumnHeaderInfo child in this.Children)
            {
                child.IsCollapsed = true;
            }

            this.IsCollapsed = this.HasCollapsedChildern = true;
            // A collapsed header keeps MinWidth (see Bound), so the width freed is Width minus
            // MinWidth. For example, 120 - 20 = 100 moves later siblings left by 100; with no
            // MinWidth, all of Width is freed.
            double offset = this.MinWidth > 0 ? this.Width - this.MinWidth : this.Width;
            this.UpdateNext(-offset, 0);
        }

        public override void Expand()
        {
            foreach (ColumnHeaderInfo child in this.Children)
            {
                child.IsCollapsed = false;
            }

            this.IsCollapsed = this.HasCollapsedChildern = false;
            double offset = this.MinWidth > 0 ? this.Width - this.MinWidth : this.Width;
            // Expand uses the same offset as Collapse with the opposite sign, so a collapse
            // followed by an expand returns siblings to where they were.
            this.UpdateNext(offset, 0);
        }
    }
}

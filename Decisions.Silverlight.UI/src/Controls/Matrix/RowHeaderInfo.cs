/*
 * AddRow links a child heading to its parent and to its previous sibling. Collapse and Expand set
 * the collapsed flags of the heading and its children, then shift the headings that follow by the
 * height that appears or disappears, through UpdateNext.
 */
namespace Decisions.Silverlight.UI.Controls.Matrix
{
    /// <summary>A row heading of the matrix: the row counterpart of ColumnHeaderInfo (children stack downwards).</summary>
    public class RowHeaderInfo : HeaderInfo
    {
        public int AddRow(RowHeaderInfo row)
        {
            row.Parent = this;
            row.Level = this.Level + 1;
            // The index is the child count before the add, so it is zero-based.
            int index = row.Index = this.Children.Count;

            this.Children.Add(row);

            // The first child has no previous sibling to link.
            if (index > 0)
            {
                row.Previous = this.Children[index - 1];
                this.Children[index - 1].Next = row;
            }

            return index;
        }

        public override void Collapse()
        {
            foreach (RowHeaderInfo child in this.Children)
            {
                child.IsCollapsed = true;
            }

            this.IsCollapsed = this.HasCollapsedChildern = true;
            // With a height of 96 and MinHeight 24, the headings that follow move up by 72; with
            // MinHeight 0 they move up by the full 96. The heading's own Height is left unchanged.
            double offset = this.MinHeight > 0 ? this.Height - this.MinHeight : this.Height;
            this.UpdateNext(0, -offset);
        }

        public override void Expand()
        {
            foreach (RowHeaderInfo child in this.Children)
            {
                child.IsCollapsed = false;
            }

            this.IsCollapsed = this.HasCollapsedChildern = false;
            double offset = this.MinHeight > 0 ? this.Height - this.MinHeight : this.Height;
            // Uses the same amount with the opposite sign, so collapsing and then expanding
            // restores positions as long as Height and MinHeight have not changed.
            this.UpdateNext(0, offset);
        }
    }
}

/*
 * Lays out the children of a horizontal stack as a single row of cells. The constructor keeps the
 * stack's position and requested size, then Initialize asks StackPanel.ComputeRequiredSize for
 * each child's width. It then records one StackCellInfo per child, with margins, position flags
 * and width limits. If the widths add up to more than the container, every cell's height shrinks
 * to leave room for a scroll bar. With a null stack, no cells are built and both sizes stay zero.
 */
using Welnotec.Designers.Forms.Containers;
using Welnotec.Designers.Forms.Containers.Internals;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class HorizontalStackPanelModel
    {
        /// <summary>
        /// This is the stack's own position in its parent, from which each child's position flags
        /// are derived.
        /// </summary>
        private SilverFormComponentPosition position;

        public HorizontalStackPanelModel(SilverHorizontalStack silverHorizontalStack, SilverFormComponentPosition position)
        {
            this.position = position;
            if (silverHorizontalStack != null)
            {
                ContainerWidth = silverHorizontalStack.RequestedWidth;
                ContainerHeight = silverHorizontalStack.RequestedHeight;
                SilverHorizontalStack = silverHorizontalStack;
                Initialize(new ContainerSize() { Height = ContainerHeight, Width = ContainerWidth });
            }
        }

        private SilverHorizontalStack SilverHorizontalStack { get; set; }
        public double ContainerWidth { get; set; }
        public double ContainerHeight { get; set; }

        private void Initialize(ContainerSize finalSize)
        {
            // Children order defines column order, and each child supplies a horizontal layout
            // element in resize mode.
            var layoutElements = SilverHorizontalStack.Children.Select(c => c.GetHorizontalCalcElement(LayoutElementType.Resize)).ToList();

            var containerSizeWidth = finalSize.Width;

            // Only the local copy is passed by ref, so any change the method makes does not reach
            // finalSize.Width, which the overflow test below still uses.
            layoutElements = new StackPanel().ComputeRequiredSize(ref containerSizeWidth, layoutElements, SilverHorizontalStack.FillMode);

            for (int i = 0; i < layoutElements.Count; i++)
            {
                // Outer edges get the outer margin, and each gap gets half the inner margin on
                // both sides. For example, OuterMargin 8 and InnerMargin 6 with three children
                // give left/right of 8/3, 3/3, 3/8. A lone child gets 8 on both sides.
                var margin = new Margin
                {
                    Top = SilverHorizontalStack.OuterMargin,
                    Bottom = SilverHorizontalStack.OuterMargin,
                    Left = i == 0 ? SilverHorizontalStack.OuterMargin : SilverHorizontalStack.InnerMargin / 2d,
                    Right = i == layoutElements.Count - 1 ? SilverHorizontalStack.OuterMargin : SilverHorizontalStack.InnerMargin / 2d
                };

                // Because & binds tighter than |, this keeps only the stack's vertical flags and
                // adds the horizontal flags for a first or last column.
                var childPosition = position & (SilverFormComponentPosition.Top | SilverFormComponentPosition.Middle | SilverFormComponentPosition.Bottom) |
                                    position.GetHorizontalChildPosition(i == 0, i == layoutElements.Count - 1);

                // Each cell takes the full container height and only width limits are set, so
                // MaxHeight and MinHeight stay 0.
                stackCellInfos.Add(new StackCellInfo
                {
                    HasChild = true,
                    Child = layoutElements[i].StackChild,
                    ColIndex = i,
                    Height = finalSize.Height,
                    Width = layoutElements[i].FinalSize,
                    DesireSize = layoutElements[i].DesiredSize,
                    RowIndex = 0,
                    margin = margin,
                    Position = childPosition,
                    MaxWidth = layoutElements[i].MaxSize,
                    MinWidth = layoutElements[i].MinSize,
                });
            }
            // For example, widths 120 and 150 in a 250-wide container sum to 270 > 250, so every
            // height drops by 17.
            if (this.stackCellInfos.Sum(c => c.Width) > finalSize.Width)
            {
                //Need scroll bar. Reduce height
                foreach (var stackCellInfo in this.stackCellInfos)
                {
                    stackCellInfo.Height = stackCellInfo.Height - 17; //Scroll bar width
                }
            }
        }

        /// <summary>
        /// This list is filled once by the constructor and stays empty when the stack is null.
        /// </summary>
        public List<StackCellInfo> stackCellInfos = new List<StackCellInfo>();
    }

    /// <summary>
    /// Per-cell layout record. The horizontal model sets width limits and ColIndex; the vertical
    /// model sets height limits and gives both indexes the child's index.
    /// </summary>
    public class StackCellInfo
    {
        public SilverStackChildInfo Child;
        public Margin margin;
        public SilverFormComponentPosition Position;
        public double MaxHeight { get; set; }
        public double MaxWidth { get; set; }
        public double MinHeight { get; set; }
        public double MinWidth { get; set; }
        public double Height { get; set; }
        public double DesireSize { get; set; }
        public double Width { get; set; }

        public int RowIndex { get; set; }
        public int ColIndex { get; set; }
        public bool HasChild { get; set; }
    }
}

/*
 * Lays out the children of a vertical stack as a single column of cells, mirroring the horizontal
 * model with the axes swapped. When the stack is present, the constructor keeps its position and
 * requested size, and Initialize lets StackPanel.ComputeRequiredSize divide the height among the
 * children. One StackCellInfo is recorded per child, with margins, position flags and height
 * limits. If the heights overflow the container, every cell narrows to make room for a scroll bar.
 */
using Welnotec.Designers.Forms.Containers;
using Welnotec.Designers.Forms.Containers.Internals;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class VerticalStackPanelModel
    {
        private SilverFormComponentPosition position;

        public VerticalStackPanelModel(SilverVerticalStack silverVerticalStack, SilverFormComponentPosition position)
        {
            this.position = position;
            if (silverVerticalStack != null)
            {
                ContainerWidth = silverVerticalStack.RequestedWidth;
                ContainerHeight = silverVerticalStack.RequestedHeight;
                SilverVerticalStack = silverVerticalStack;
                Initialize(new ContainerSize() { Height = ContainerHeight, Width = ContainerWidth });
            }
        }

        private SilverVerticalStack SilverVerticalStack { get; set; }
        public double ContainerWidth { get; set; }
        public double ContainerHeight { get; set; }

        private void Initialize(ContainerSize finalSize)
        {
            // Child order is top to bottom, and each child supplies a vertical layout element in
            // resize mode.
            var layoutElements = SilverVerticalStack.Children.Select(c => c.GetVerticalCalcElement(LayoutElementType.Resize)).ToList();

            var containerSizeHeight = finalSize.Height;

            // The height copy is passed by ref, so finalSize.Height keeps the requested value for
            // the overflow test.
            layoutElements = new StackPanel().ComputeRequiredSize(ref containerSizeHeight, layoutElements, SilverVerticalStack.FillMode);

            for (int i = 0; i < layoutElements.Count; i++)
            {
                // For example, two children with OuterMargin 10 and InnerMargin 4 get top/bottom
                // of 10/2 and 2/10, so the gap between them totals 4.
                var margin = new Margin
                {
                    Left = SilverVerticalStack.OuterMargin,
                    Right = SilverVerticalStack.OuterMargin,
                    Top = i == 0 ? SilverVerticalStack.OuterMargin : SilverVerticalStack.InnerMargin / 2d,
                    Bottom = i == layoutElements.Count - 1 ? SilverVerticalStack.OuterMargin : SilverVerticalStack.InnerMargin / 2d
                };

                // This keeps the stack's Left, Center and Right flags and adds the vertical flags
                // for a first or last row.
                var childPosition = position & (SilverFormComponentPosition.Left | SilverFormComponentPosition.Center | SilverFormComponentPosition.Right) |
                                    position.GetVerticalChildPosition(i == 0, i == layoutElements.Count - 1);

                // Both RowIndex and ColIndex equal i, and every cell spans the full container
                // width.
                stackCellInfos.Add(new StackCellInfo
                {
                    HasChild = true,
                    Child = layoutElements[i].StackChild,
                    ColIndex = i,
                    Width = finalSize.Width,
                    Height = layoutElements[i].FinalSize,
                    DesireSize = layoutElements[i].DesiredSize,
                    RowIndex = i,
                    margin = margin,
                    Position = childPosition,
                    MaxHeight = layoutElements[i].MaxSize,
                    MinHeight = layoutElements[i].MinSize,
                });
            }
            // For example, heights 200 and 180 in a 300-high container sum to 380 > 300, so every
            // width drops by 17.
            if (this.stackCellInfos.Sum(c => c.Height) > finalSize.Height)
            {
                //Need scroll bar. Reduce width
                foreach (var stackCellInfo in this.stackCellInfos)
                {
                    stackCellInfo.Width = stackCellInfo.Width - 17; //Scroll bar width
                }
            }
        }

        /// <summary>
        /// This list stays empty when the constructor receives a null stack.
        /// </summary>
        public List<StackCellInfo> stackCellInfos = new List<StackCellInfo>();
    }
}

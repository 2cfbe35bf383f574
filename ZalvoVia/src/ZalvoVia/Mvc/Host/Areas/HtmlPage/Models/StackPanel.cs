/*
 * Sets the final size of each stacked layout element according to a fill mode, then reports the
 * total of the final sizes back through the ref size parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using Welnotec.Designers.Forms;
using Welnotec.Designers.Forms.Containers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class StackPanel
    {
        /// <summary>
        /// Scroll keeps desired sizes. ExpandChildrenThenScroll uses LayoutCalculation.DoSizeCalc
        /// only when size is finite and larger than the summed desired sizes, else keeps desired
        /// sizes. Every other mode always uses DoSizeCalc. Example: desired sizes 30 and 50 with
        /// size 70 in ExpandChildrenThenScroll stay 30 and 50, and size becomes 80.
        /// </summary>
        public List<LayoutElement> ComputeRequiredSize(ref double size, List<LayoutElement> elements, SilverStackFillMode FillMode)
        {
            // An empty list returns at once and leaves size unchanged.
            if (elements.Count == 0)
                return elements;
            double ChildSize = elements.Sum(e => e.DesiredSize);
            if (FillMode == SilverStackFillMode.Scroll)
            {
                foreach (LayoutElement element in elements)
                {
                    element.FinalSize = element.DesiredSize;
                }
            }
            else if (FillMode == SilverStackFillMode.ExpandChildrenThenScroll)
            {
                if (!Double.IsPositiveInfinity(size) && size > ChildSize)
                {
                    elements = LayoutCalculation.DoSizeCalc(size, elements);
                }
                else
                {
                    foreach (LayoutElement element in elements)
                    {
                        element.FinalSize = element.DesiredSize;
                    }
                }
            }
            else
            {
                elements = LayoutCalculation.DoSizeCalc(size, elements);
            }
            // size is overwritten with the actual total, which can exceed the space given, as in
            // the scroll cases.
            size = elements.Sum(e => e.FinalSize);
            return elements;
        }
    }
}

/*
 * Exports a vertical stack for printing by exporting each child that supports IPrintExport and
 * wrapping the results, in stack order, in an ExportLayoutStackVertical.
 */
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Utilities.validation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverVerticalStack : Welnotec.Designers.Forms.Containers.SilverStackBase, TorveNor.Design.Page.IPrintExport
    {
        public ExportElement Export(PrintExportContext context)
        {
            // Null child entries and children without IPrintExport are skipped; stack order is
            // kept.
            IEnumerable<IPrintExport> components = (from c in this.Children where c != null select c).Select((SilverStackChildInfo c) => c.Child).OfType<IPrintExport>();
            List<ExportElement> children = new List<ExportElement>();
            foreach (IPrintExport element in components)
            {
                ExportElement el = element.Export(context);
                // Children that export nothing are dropped, so the layout holds only produced
                // elements.
                if (el != null)
                {
                    children.Add(el);
                }
            }
            ExportLayoutStackVertical elementLayout = new ExportLayoutStackVertical
            {
                Children = children.ToArray()
            };
            return elementLayout;
        }
    }
}

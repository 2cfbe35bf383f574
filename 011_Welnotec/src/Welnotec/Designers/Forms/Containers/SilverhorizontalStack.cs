/*
 * Horizontal stack whose print export collects the export of each non-null child entry that
 * supports it, dropping null results. The exports go into an ExportLayoutStackHorizontal in child
 * order.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;
using System.Linq;
using System.Collections.Generic;

namespace Welnotec.Designers.Forms.Containers
{
	public sealed class SilverHorizontalStack : SilverStackBase, IPrintExport
	{
		public ExportElement Export(PrintExportContext context)
		{
            var exportChildren = Children.Where(c => (c != null)).Select(c => c.Child).OfType<IPrintExport>();

			List<ExportElement> children = new List<ExportElement>();

			foreach (IPrintExport child in exportChildren)
			{
				ExportElement exported = child.Export(context);
				if (exported != null)
					children.Add(exported);
			}

			// With no exportable children, the layout gets an empty array rather than null.
			return new ExportLayoutStackHorizontal() {Children = children.ToArray()};
		}
	}
}

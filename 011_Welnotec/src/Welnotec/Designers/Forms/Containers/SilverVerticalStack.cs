/*
 * Vertical stack whose print export collects the export of each non-null child entry that supports
 * it, skipping null results. The exports go into an ExportLayoutStackVertical in child order.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using System.Collections.Generic;
using TorveNor.Design.Page.Layouts;
using System.Linq;
using TorveNor.Design.Page;

namespace Welnotec.Designers.Forms.Containers
{
	public sealed class SilverVerticalStack : SilverStackBase, IPrintExport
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
			return new ExportLayoutStackVertical() { Children = children.ToArray() };
		}
	}
}

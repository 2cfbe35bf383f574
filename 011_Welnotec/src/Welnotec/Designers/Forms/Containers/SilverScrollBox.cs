/*
 * Scrolling container whose print export comes only from its first child, and only when that child
 * supports print export. Each child read from storage is wrapped in a SilverScrollBoxChildInfo and
 * passed to a private ChildRead event.
 */
using System;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Linq;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Page;

using TorveNor.Design.Page.Layouts;

namespace Welnotec.Designers.Forms.Containers
{
	public class SilverScrollBox : SilverContainerBase, IPrintExport
	{
		public ExportElement Export(PrintExportContext context)
		{
			// Null ChildrenInfo, no children, or a first child without print export all yield
			// null. Later children are never exported.
			var childInfo = ChildrenInfo != null ? ChildrenInfo.FirstOrDefault() : null;

			if (childInfo != null && childInfo.Child is IPrintExport)
				return ((IPrintExport)childInfo.Child).Export(context);
			else
				return null;
		}

		public SilverScrollBox()
		{
		}

		#region ChildRead event/support

        #pragma warning disable 67

		/// <summary>
		/// Gets called every time a child's info is read from the C&C file.
		/// </summary>
		private event Action<SilverScrollBoxChildInfo> ChildRead;

        #pragma warning restore 67

		protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
		{
			// The base read runs before the wrapper is built and the event is raised.
			base.ReadChildInfo(stream, child, prefix);

			SilverScrollBoxChildInfo childinfo = new SilverScrollBoxChildInfo(child);
			if (ChildRead != null)
				ChildRead(childinfo);
		}

		#endregion
	}
}

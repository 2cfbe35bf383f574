/*
 * A tree node labelled "Columns" that creates its own ColumnCategoryModel for the given report
 * context. Because of this, each instance loads and holds a separate column list. The one-argument
 * constructor marks the node as a category, and the two-argument constructor lets the caller
 * choose.
 */
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Report;
using ZalvoVia.Mvc.Host.Report.ToolBox;
using TorveNor;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.Design.Report.Service.Comunication;
using Newtonsoft.Json;
using System.Xml.Serialization;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host.Report.ToolBox
{
	/// <summary>
	/// ColumnCategoryModel resolves to the ToolBox class, because types in the enclosing namespace
	/// take precedence over those brought in by using directives.
	/// </summary>
	public class ColumnsCategoryNode : HtmlNodeModelBase<ColumnCategoryModel>
	{
		private bool isCategoryNode = false;

		public ColumnsCategoryNode(string reportContextId)
			: base(new ColumnCategoryModel(reportContextId))
		{
			this.Label = "Columns";
			IsCategoryNode = true;
		}

		public ColumnsCategoryNode(string reportContextId, bool isCategoryNode)
			: base(new ColumnCategoryModel(reportContextId))
		{
			this.Label = "Columns";
			IsCategoryNode = isCategoryNode;
		}

		public bool IsCategoryNode
		{
			get { return this.isCategoryNode; }
			set { this.isCategoryNode = value; }
		}
	}
}

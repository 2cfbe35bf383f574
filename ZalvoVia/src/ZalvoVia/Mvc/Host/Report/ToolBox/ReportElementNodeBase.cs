/*
 * Base class for toolbox leaf nodes. It stores a read-only data value and description, sets Label,
 * and gives each node its own empty DummyTreeModel, so the node has no children.
 */
using ZalvoVia.Mvc.Host.Tree;

namespace ZalvoVia.Mvc.Host.Report.ToolBox
{
	public abstract class ReportElementNodeBase<TData> : HtmlNodeModelBase<DummyTreeModel>
	{
		private TData nodeData;
		private string description;

		protected ReportElementNodeBase(TData nodeData, string label, string description)
			: this()
		{
			this.nodeData = nodeData;
			this.Label = label;
			this.description = description;
		}

		protected ReportElementNodeBase()
			: base(new DummyTreeModel())
		{
			
		}

		public TData NodeData
		{
			get { return this.nodeData; }
		}

		public string Description
		{
			get { return this.description; }
		}
	}

	
}

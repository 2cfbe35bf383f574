/*
 * Tree and node types for quick-adding report columns. QuickAddColumnsTreeModel always exposes an
 * empty node list, and QuickAddColumnsNodeModel wraps it as a node. The ColumnCategoryModel in
 * this namespace asks the report service for the columns of one report context, sorts them by
 * display name, and appends a toolbox node for each field name it does not already hold. The
 * ToolBox namespace has a separately defined class with the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Report.ToolBox;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Models
{
	public sealed class QuickAddColumnsTreeModel : IHtmlTreeModel
	{
		IHtmlNodeModel[] nodes = null;

		public QuickAddColumnsTreeModel(string reportContextId)
		{
			// Nodes returns this same empty array on every read, whatever report context id was
			// passed.
			this.nodes = new IHtmlNodeModel[] { };
		}


		public IHtmlNodeModel[] Nodes
		{
			get
			{
				return this.nodes;
			}
		}
	}
	public class QuickAddColumnsNodeModel : HtmlNodeModelBase<QuickAddColumnsTreeModel>
	{
		public QuickAddColumnsNodeModel(string reportContextId)
			: base(new QuickAddColumnsTreeModel(reportContextId))
		{

		}

	}

	public class ColumnsCategoryNode
	{
		public ColumnsCategoryNode()
		{
			
		}
		
	}
	public class ColumnCategoryModel
	{
		private bool initialized;
		private string reportContextId;
		private readonly object initLock = new object();
		private readonly List<IHtmlNodeModel> nodes = new List<IHtmlNodeModel>();
		private readonly object refreshLock = new object();

		public ColumnCategoryModel(string reportContextId)
		{
			this.reportContextId = reportContextId;
		}

		public IHtmlNodeModel[] Nodes
		{
			get
			{
				// ToArray copies the list, so callers get a snapshot and cannot change the
				// internal list through it.
				return nodes.ToArray();
			}
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// Runs Refresh at most once while the initialized flag is set. An exception leaves the
		/// flag false and no event is raised, so a later call tries again.
		/// </summary>
		private void InitAsync()
		{
			if (initialized) 
				return;

			try
			{
				Refresh();
				initialized = true;
				
				this.InvokeInitialized(EventArgs.Empty);
			}
			catch (Exception ex)
			{

			}
		}//InitAsync

		public void Refresh()
		{
			RefreshColumns();
		}

		private void RefreshColumns()
		{
			var reportService = ServiceHolder.ReportService;
			var data = reportService.GetColumnsForReport(ContextHolder.GetCurrentUserContext(), reportContextId);
			// Sorting by display name fixes the order of new nodes, e.g. columns with display
			// names "Zip" and "Age" are added as Age, then Zip.
			var sorted = new List<ReportFieldInfo>(data.OrderBy(c => c.DisplayName));

			List<IHtmlNodeModel> removed = new List<IHtmlNodeModel>();
			foreach (var node in nodes)
			{
			}
			removed.ForEach(node => nodes.Remove(node));

			foreach (var column in sorted)
			{
				var testNode = new ReportColumnToolboxNode(column.FieldName, column.DisplayName, null);
				// String == compares exactly and is case-sensitive, so field names "Id" and "ID"
				// each get their own node.
				if (nodes.AsQueryable().Count(n => (n as ReportColumnToolboxNode).NodeData == column.FieldName) == 0)
				{
					nodes.Add(testNode);
				}
			}
		}

		public event EventHandler Initialized;

		/// <summary>
		/// Copying the delegate to a local first means a handler removed between the null check and
		/// the call cannot cause a null invocation.
		/// </summary>
		private void InvokeInitialized(EventArgs e)
		{
			var eh = this.Initialized;
			if (eh != null)
				eh(this, e);
		}

		public bool IsInitialized
		{
			get
			{
				return this.initialized;
			}
		}
	}
}

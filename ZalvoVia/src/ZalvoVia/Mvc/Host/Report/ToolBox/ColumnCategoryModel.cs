/*
 * Toolbox tree model that keeps a list of column nodes in step with the report service's columns
 * for one report context. RefreshColumns first drops nodes whose field name the service no longer
 * returns. It then appends nodes for new columns in display-name order. Nodes that are kept stay
 * where they were, so the list is only fully sorted when it starts out empty.
 */
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using System;
using System.Linq;
using ZalvoVia.Mvc.Host.Report.ToolBox;
using TorveNor.Design.Report.Service.Comunication;
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.Design.Report.Service;

namespace ZalvoVia.Mvc.Host.Report.ToolBox
{
	public class ColumnCategoryModel : IHtmlTreeModel, IHtmlTreeAsyncModel
	{
		private bool initialized;
		private string reportContextId;
		private readonly object initLock = new object();
		private readonly List<IHtmlNodeModel> nodes = new List<IHtmlNodeModel>();

		public ColumnCategoryModel(string reportContextId)
		{
			this.reportContextId = reportContextId;
		}

		public IHtmlNodeModel[] Nodes
		{
			get
			{
				return nodes.ToArray();
			}
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// Calls Refresh unless the initialized flag is already set. Any exception from the service
		/// call is caught and discarded.
		/// </summary>
		private void InitAsync()
		{
			if (initialized) 
				return;

			try
			{
				Refresh();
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
			var sorted = new List<ReportFieldInfo>(data.OrderBy(c => c.DisplayName));

			List<IHtmlNodeModel> removed = new List<IHtmlNodeModel>();
			// Removals are collected first and applied afterwards, because removing from a List
			// while a foreach is enumerating it throws InvalidOperationException.
			foreach (IHtmlNodeModel node in nodes)
			{
				// found a node which is no longer contained in the collection
				if (sorted.AsQueryable().Count(col => col.FieldName == ((ReportColumnToolboxNode)node).NodeData) == 0)
					removed.Add(node);
			}
			removed.ForEach(node => nodes.Remove(node));

			foreach (var column in sorted)
			{
				var testNode = new ReportColumnToolboxNode(column.FieldName, column.DisplayName, null);
				// The add check ignores case, unlike the removal check. Example: nodes [Amount,
				// Name] with service columns Name and Date first drop Amount, then append Date,
				// giving [Name, Date].
				if (nodes.AsQueryable().Count(n => string.Equals(testNode.NodeData, ((ReportColumnToolboxNode)n).NodeData, StringComparison.OrdinalIgnoreCase)) == 0)
				{
					nodes.Add(testNode);
				}
			}
		}
		public event EventHandler Initialized;
		public event EventHandler<HtmlTreeAsyncModelErrorArgs> InitializeError; // the built IHtmlTreeAsyncModel (Models/Tree) has the error event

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
